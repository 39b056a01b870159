/*
 * Has no payload, so its arrival is the whole message; Fire invokes the static On event with this
 * instance when at least one handler exists.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class GroupWarAssignmentFailedEvent : IServerEvent
    {
        #region Static

        public delegate void OnGroupWarAssignmentFailedEventDelegate(GroupWarAssignmentFailedEvent e);

        public static event OnGroupWarAssignmentFailedEventDelegate On;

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
