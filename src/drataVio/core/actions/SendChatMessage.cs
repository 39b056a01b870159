/*
 * Posts a chat message from a button; the channel goes out under the field name type and the text
 * as message.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SendChatMessage : AbstractUserAction<DefaultResult> {
        public SendChatMessage(ActionButton button, string channel, string message) :
            base("sendChatMessage", button) {

            AddField("type", channel);
            AddField("message", message);
        }
    }
}
