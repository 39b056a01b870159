/*
 * Bundles the strings topic, clazz, type and subtype with a coin count; Fire raises the static On
 * event with this instance whenever a handler is attached.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class FreeCoinEarnEvent : IServerEvent
    {
        public string topic;
        public string clazz;
        public string type;
        public string subtype;
        public int coin;

        #region Static

        public delegate void OnFreeCoinEarnEventDelegate(FreeCoinEarnEvent e);

        public static event OnFreeCoinEarnEventDelegate On;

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
