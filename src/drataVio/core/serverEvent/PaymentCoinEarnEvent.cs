/*
 * Holds cartID, productID, paidCent and coin values; Fire delivers this instance to handlers of
 * the static On event, and does nothing with no subscriber.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class PaymentCoinEarnEvent : IServerEvent
    {
        public int cartID;
        public string productID;
        public int paidCent;
        public int coin;

        #region Static

        public delegate void OnPaymentCoinEarnEventDelegate(PaymentCoinEarnEvent e);

        public static event OnPaymentCoinEarnEventDelegate On;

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
