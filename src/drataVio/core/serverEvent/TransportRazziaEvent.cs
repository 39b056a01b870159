/*
 * Holds a ware type and an amount; Fire raises this class's static On event with this instance,
 * and nothing happens when no handler is registered.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class TransportRazziaEvent : IServerEvent
    {
        public string wareType;
        public int amount;

        #region Static

        public delegate void OnTransportRazziaEventDelegate(TransportRazziaEvent e);

        public static event OnTransportRazziaEventDelegate On;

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
