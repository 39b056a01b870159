/*
 * Reports a ware type and an amount; Fire passes this instance to handlers of the static On event,
 * and nothing happens when none are attached.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class OutpostRobbedEvent : IServerEvent
    {
        public string wareType;
        public int amount;

        #region Static

        public delegate void OnOutpostRobbedEventDelegate(OutpostRobbedEvent e);

        public static event OnOutpostRobbedEventDelegate On;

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
