/*
 * Sends a purchase receipt string under the action name payApplePayment, with no button.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class PayMicrosoftPayment : AbstractAction<DefaultResult> {
        public PayMicrosoftPayment(string receipt) :
            base("payApplePayment") {

            AddField("receipt", receipt);
        }
    }
}
