/*
 * Sends a fieldless button-bound resetUser action expecting a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class ResetUser : AbstractUserAction<DefaultResult> {
        public ResetUser(ActionButton button) :
            base("resetUser", button) {
        }
    }
}
