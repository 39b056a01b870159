/*
 * Registers for a group war by sending a fieldless registerForGroupWar action from a button.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RegisterForGroupWar : AbstractUserAction<DefaultResult> {
        public RegisterForGroupWar(ActionButton button) :
            base("registerForGroupWar", button) {
        }
    }
}
