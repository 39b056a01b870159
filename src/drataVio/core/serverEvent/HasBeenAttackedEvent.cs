/*
 * Has no payload; Fire invokes the static On event with this instance whenever at least one
 * handler is subscribed, and otherwise does nothing.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class HasBeenAttackedEvent : IServerEvent
    {
        #region Static

        public delegate void OnHasBeenAttackedEventDelegate(HasBeenAttackedEvent e);

        public static event OnHasBeenAttackedEventDelegate On;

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
