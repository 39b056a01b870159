/*
 * Carries a single code string; Fire hands this instance to the static On event's handlers and
 * returns without effect when none exist.
 */
namespace drataVio.core.serverEvent
{
    public class PartnerPixelEvent : IServerEvent
    {
        public string code;

        #region Static

        public delegate void OnPartnerPixelEventDelegate(PartnerPixelEvent e);

        public static event OnPartnerPixelEventDelegate On;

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
