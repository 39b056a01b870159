/*
 * Holds three counts, bat, pumpkin and spider, and passes them to handlers of the static On event
 * when Fire runs with a handler attached.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class HalloweenTokenEvent : IServerEvent
    {
        public int bat;
        public int pumpkin;
        public int spider;

        #region Static

        public delegate void OnHalloweenTokenEventDelegate(HalloweenTokenEvent e);

        public static event OnHalloweenTokenEventDelegate On;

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
