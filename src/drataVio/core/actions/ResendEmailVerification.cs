/*
 * Asks the server, from a button, to resend the email verification, sending the given email
 * address.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class ResendEmailVerification : AbstractUserAction<DefaultResult> {
        public ResendEmailVerification(ActionButton button, string email) :
            base("resendEmailVerification", button) {

            AddField("email", email);
        }
    }
}
