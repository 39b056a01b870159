/*
 * Sends a private message to one or more recipients, serialising the recipients into one JSON
 * string field.
 */
using System.Collections.Generic;
using drataVio.models.messaging;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SendMessage : AbstractUserAction<DefaultResult> {
        /// <summary>
        /// The single-user overload wraps the ID into one Recipient of kind user and chains to the
        /// general constructor.
        /// </summary>
        public SendMessage(ActionButton button, int recipient, string message, string writeAs) :
            this(button, UserIDToRecipientArray(recipient), message, writeAs) {

        }

        /// <summary>
        /// Static because it runs in the constructor chain, before the instance exists.
        /// </summary>
        private static Recipient[] UserIDToRecipientArray(int userID) {
            return new [] { new Recipient(userID, "user")};
        }

        public SendMessage(ActionButton button, IEnumerable<Recipient> recipients, string message, string writeAs) :
            base("sendMessage", button) {

            AddField("message", message);
            AddField("writeAs", writeAs);
            AddField("recipients", JsonConvert.SerializeObject(recipients));
        }
    }
}
