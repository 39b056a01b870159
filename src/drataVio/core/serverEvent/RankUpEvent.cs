/*
 * Reports newRank to handlers of the static On event when Fire runs; it shares no subscribers with
 * the separate On event of ChallengeRankUpEvent.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class RankUpEvent : IServerEvent
    {
        public int newRank;

        #region Static

        public delegate void OnRankUpEventEventDelegate(RankUpEvent e);

        public static event OnRankUpEventEventDelegate On;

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
