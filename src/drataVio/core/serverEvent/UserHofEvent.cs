/*
 * Holds place, coins and messageID; Fire passes this instance to handlers of its own static On
 * event, which is separate from GroupHofEvent's.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class UserHofEvent : IServerEvent
    {
        public int place;
        public int coins;
        public string messageID;

        #region Static

        public delegate void OnUserHofEventDelegate(UserHofEvent e);

        public static event OnUserHofEventDelegate On;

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
