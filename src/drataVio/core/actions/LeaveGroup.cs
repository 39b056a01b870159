/*
 * Sends a button-bound leaveGroup action with no fields and a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class LeaveGroup : AbstractUserAction<DefaultResult> {
        public LeaveGroup(ActionButton button) :
            base("leaveGroup", button) {
        }
    }
}
