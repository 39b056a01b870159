/*
 * Names the buyer's profile and the ware type sold; Fire forwards this instance to every handler
 * of the static On event, and does nothing when On has no handlers.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class SoldDecorationWareEvent : IServerEvent
    {
        public IUserProfile buyer;
        public string wareType;

        #region Static

        public delegate void OnSoldDecorationWareEventDelegate(SoldDecorationWareEvent e);

        public static event OnSoldDecorationWareEventDelegate On;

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
