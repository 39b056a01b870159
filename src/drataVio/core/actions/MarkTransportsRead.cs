/*
 * Marks transports of one ware type as read by sending wareType with the markTransportsRead
 * action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    internal sealed class MarkTransportsRead : AbstractAction<DefaultResult> {
        public MarkTransportsRead(string wareType) :
            base("markTransportsRead") {

            AddField("wareType", wareType);
        }
    }
}
