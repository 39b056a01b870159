/*
 * Has no payload, so its arrival is the whole message: Fire passes this instance to each handler
 * on the static On event, and does nothing when nobody has subscribed.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class AskForReviewEvent : IServerEvent
    {
        #region Static

        public delegate void OnAskForReviewEventDelegate(AskForReviewEvent e);

        public static event OnAskForReviewEventDelegate On;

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
