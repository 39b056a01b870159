/*
 * Submits an Amazon purchase to the server by sending the buyer's Amazon user ID and the receipt
 * ID.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class PayAmazonPayment : AbstractAction<DefaultResult> {
        public PayAmazonPayment(string amazonUserID, string receiptID) :
            base("payAmazonPayment") {

            AddField("amazonUserID", amazonUserID);
            AddField("receiptID", receiptID);
        }
    }
}
