/*
 * Submits an Apple purchase receipt string to the server through payApplePayment.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class PayApplePayment : AbstractAction<DefaultResult> {
        public PayApplePayment(string receipt) :
            base("payApplePayment") {

            AddField("receipt", receipt);
        }
    }
}
