/*
 * Sends a fieldless markQuestsRead action, not tied to a button, with a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class MarkQuestsRead : AbstractAction<DefaultResult> {
        public MarkQuestsRead() :
            base("markQuestsRead") {
        }
    }
}
