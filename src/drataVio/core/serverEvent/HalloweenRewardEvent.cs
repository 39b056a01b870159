/*
 * Describes a reward by clazz, type and num; Fire forwards this instance to every handler of the
 * static On event and does nothing without handlers.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class HalloweenRewardEvent : IServerEvent
    {
        public string clazz;
        public string type;
        public int num;

        #region Static

        public delegate void OnHalloweenRewardEventDelegate(HalloweenRewardEvent e);

        public static event OnHalloweenRewardEventDelegate On;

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
