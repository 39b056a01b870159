/*
 * Sends a fieldless markBattlesRead action, not tied to a button, with a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class MarkBattlesRead : AbstractAction<DefaultResult> {
        public MarkBattlesRead() :
            base("markBattlesRead") {
        }
    }
}
