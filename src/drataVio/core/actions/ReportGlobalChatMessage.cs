/*
 * Flags one global chat message, identified by messageID, through a button-bound report action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class ReportGlobalChatMessage : AbstractUserAction<DefaultResult> {
        public ReportGlobalChatMessage(ActionButton button, int messageID) :
            base("reportGlobalChatMessage", button) {

            AddField("messageID", messageID);
        }
    }
}
