/*
 * Carries a changeType string; Fire hands this instance to the static On event's handlers and does
 * nothing when none exist.
 */
namespace drataVio.core.serverEvent
{
    public class UnlockChallengeEvent : IServerEvent
    {
        public string changeType;

        #region Static

        public delegate void OnUnlockChallengeEventDelegate(UnlockChallengeEvent e);

        public static event OnUnlockChallengeEventDelegate On;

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
