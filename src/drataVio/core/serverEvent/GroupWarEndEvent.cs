/*
 * Wraps a GetGroupWarInfo.GroupWarInfo and delivers it through the static On event when Fire runs,
 * skipping the call if no handler is subscribed.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class GroupWarEndEvent : IServerEvent
    {
        public GetGroupWarInfo.GroupWarInfo groupWar;

        #region Static

        public delegate void OnGroupWarEndEventDelegate(GroupWarEndEvent e);

        public static event OnGroupWarEndEventDelegate On;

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
