/*
 * Carries one ware type; Fire invokes the static On event with this instance whenever a handler is
 * subscribed, and otherwise returns without effect.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class TransportBlockEvent : IServerEvent
    {
        public string wareType;

        #region Static

        public delegate void OnTransportBlockEventDelegate(TransportBlockEvent e);

        public static event OnTransportBlockEventDelegate On;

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
