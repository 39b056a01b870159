/*
 * Sends a fieldless refresh action with no button and a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class Refresh : AbstractAction<DefaultResult> {
        public Refresh() :
            base("refresh") {
        }
    }
}
