/*
 * Resets training of the given kind; resetType is sent under the field name type.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class ResetTraining : AbstractUserAction<DefaultResult> {
        public ResetTraining(ActionButton button, string resetType) :
            base("resetTraining", button) {

            AddField("type", resetType);
        }
    }
}
