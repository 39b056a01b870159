/*
 * Requests the current payment offer from a button with refreshPayment; the response must carry an
 * offer object or deserialization fails.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RefreshPayment : AbstractUserAction<RefreshPayment.Result> {
        public RefreshPayment(ActionButton button) :
            base("refreshPayment", button) {
        }

        public class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public models.Payment.Offer offer;
        }
    }
}
