/*
 * Sends a fieldless markNewsRead action, not tied to a button, with a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class MarkNewsRead : AbstractAction<DefaultResult> {
        public MarkNewsRead() :
            base("markNewsRead") {
        }
    }
}
