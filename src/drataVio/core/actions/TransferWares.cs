/*
 * Transfers wares of one building; buildingType is sent under the field name type.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class TransferWares : AbstractAction<DefaultResult> {
        public TransferWares(string buildingType) :
            base("transferWares") {

            AddField("type", buildingType);
        }
    }
}
