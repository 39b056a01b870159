/*
 * Delivers a GetBattleInfo.Result to handlers of the static On event; Fire raises On with this
 * instance and skips the call when On is null.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class BattleReportEvent : IServerEvent
    {
        public GetBattleInfo.Result battle;

        #region Static

        public delegate void OnBattleReportEventDelegate(BattleReportEvent e);

        public static event OnBattleReportEventDelegate On;

        #endregion

        #region API
        public void Fire()
        {
            if (On != null)
                On(this);
        }
        #endregion
    }
}
