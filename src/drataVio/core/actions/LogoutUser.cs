/*
 * Sends a button-bound logoutUser action without fields, expecting a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class LogoutUser : AbstractUserAction<DefaultResult> {
        public LogoutUser(ActionButton button) :
            base("logoutUser", button) {
        }
    }
}
