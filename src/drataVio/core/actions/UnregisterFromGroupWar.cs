/*
 * Withdraws from group war registration by sending a fieldless, button-bound action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class UnregisterFromGroupWar : AbstractUserAction<DefaultResult> {
        public UnregisterFromGroupWar(ActionButton button) :
            base("unregisterFromGroupWar", button) {
        }
    }
}
