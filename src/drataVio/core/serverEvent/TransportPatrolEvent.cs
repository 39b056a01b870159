/*
 * Reports a ware type and amount; Fire passes this instance to handlers of this class's own static
 * On event, which is kept apart from the other transport events' handlers.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class TransportPatrolEvent : IServerEvent
    {
        public string wareType;
        public int amount;

        #region Static

        public delegate void OnTransportPatrolEventDelegate(TransportPatrolEvent e);

        public static event OnTransportPatrolEventDelegate On;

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
