/*
 * Carries a happening type plus position, coin and score values; Fire hands this instance to each
 * handler of the static On event, and nothing happens when none are registered.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class HappeningWinEvent : IServerEvent
    {
        public string type;
        public int pos;
        public int coins;
        public int score;

        #region Static

        public delegate void OnHappeningWinEventDelegate(HappeningWinEvent e);

        public static event OnHappeningWinEventDelegate On;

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
