/*
 * Reports a happening type, its winner's profile and the winning score; Fire forwards this
 * instance to the static On event's handlers, if any exist.
 */
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class HappeningEndEvent : IServerEvent
    {
        public string type;
        public IUserProfile winner;
        public int winnerScore;

        #region Static

        public delegate void OnHappeningEndEventDelegate(HappeningEndEvent e);

        public static event OnHappeningEndEventDelegate On;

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
