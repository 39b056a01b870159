/*
 * Posts a reply into an existing thread from a button, taking threadID from the thread object, and
 * gets back the thread's posts.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SendReply : AbstractUserAction<SendReply.Result> {
        public SendReply(ActionButton button, models.messaging.Thread thread, string message, string replyAs) :
            base("sendReply", button) {

            AddField("message", message);
            AddField("replyAs", replyAs);
            AddField("threadID", thread.threadID);
        }

        /// <summary>
        /// The thread array is required in the response.
        /// </summary>
        public class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public models.messaging.Post[] thread;
        }
    }
}
