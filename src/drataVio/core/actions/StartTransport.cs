/*
 * Starts a transport of the given wareType through a button-bound startTransport action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class StartTransport : AbstractUserAction<DefaultResult> {
        public StartTransport(ActionButton button, string wareType) :
            base("startTransport", button) {

            AddField("wareType", wareType);
        }
    }
}
