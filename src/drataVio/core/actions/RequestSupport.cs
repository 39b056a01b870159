/*
 * Sends a support request from a button, carrying the email, message, category and subcategory as
 * four separate string fields.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RequestSupport : AbstractUserAction<DefaultResult> {
        public RequestSupport(ActionButton button, string email, string category, string subcategory, string message) :
            base("requestSupport", button) {

            AddField("email", email);
            AddField("message", message);
            AddField("category", category);
            AddField("subcategory", subcategory);
        }
    }
}
