/*
 * Holds a place, a coin count and a message ID; Fire passes this instance to the static On event's
 * handlers and does nothing without them.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class GroupHofEvent : IServerEvent
    {
        public int place;
        public int coins;
        public string messageID;

        #region Static

        public delegate void OnGroupHofEventDelegate(GroupHofEvent e);

        public static event OnGroupHofEventDelegate On;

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
