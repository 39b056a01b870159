/*
 * Transfers wares of the decoration at the given position, sent without a button and with a
 * default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class TransferDecorationWares : AbstractAction<DefaultResult> {
        public TransferDecorationWares(int decorationPosition) :
            base("transferDecorationWares") {

            AddField("decorationPosition", decorationPosition);
        }
    }
}
