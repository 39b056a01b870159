/*
 * Submits a Google Play purchase by sending its receipt JSON string together with the signature
 * that comes with it.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class PayGooglePayment : AbstractAction<DefaultResult> {
        public PayGooglePayment(string receiptJsonString, string signature) :
            base("payGooglePayment") {

            AddField("receiptJsonString", receiptJsonString);
            AddField("signature", signature);
        }
    }
}
