/*
 * Requests one message thread by its ID as a GET action tied to a button, sending threadID and
 * readAs, and reads back the thread's posts.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class GetThread : AbstractUserAction<GetThread.Result> {
        public GetThread(ActionButton button, int threadID, string readAs) :
            base("getThread", button, core.HttpMethod.Get) {

            AddField("threadID", threadID);
            AddField("readAs", readAs);
        }

        public class Result : AResult {
            /// <summary>
            /// Deserialization fails if thread is absent or null.
            /// </summary>
            [JsonProperty(Required = Required.Always)]
            public models.messaging.Post[] thread;
        }
    }
}
