/*
 * Carries a changeType string and, when Fire runs, hands this instance to handlers of the static
 * On event; with no handler nothing happens.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class GroupRankChangedEvent : IServerEvent
    {
        public string changeType;

        #region Static

        public delegate void OnGroupRankChangedEventDelegate(GroupRankChangedEvent e);

        public static event OnGroupRankChangedEventDelegate On;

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
