/*
 * Fetches a list of message threads with a GET action, sending readAs, the showIgnored flag and an
 * offset that defaults to 0.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class GetThreads : AbstractAction<GetThreads.Result> {
        public GetThreads(string readAs, bool showIgnored, int offset = 0) :
            base("getThreads", core.HttpMethod.Get) {

            AddField("readAs", readAs);
            AddField("showIgnored", showIgnored);
            AddField("offset", offset);
        }

        public class Result : AResult {
            /// <summary>
            /// Required.Always rejects a response that lacks the threads array or holds null there.
            /// </summary>
            [JsonProperty(Required = Required.Always)]
            public models.messaging.Thread[] threads;
        }
    }
}
