/*
 * Asks the server with a GET request for the visitors of one decoration, given by decorationID,
 * and parses each visitor's profile together with the time of the visit.
 */
using System;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class GetVisitors : AbstractAction<GetVisitors.Result> {
        public GetVisitors(int decorationID) :
            base("getVisitors", core.HttpMethod.Get) {

            AddField("decorationID", decorationID);
        }

        /// <summary>
        /// Both fields are required, so an entry missing its timestamp or its visitor profile fails
        /// deserialization.
        /// </summary>
        public sealed class VisitorEntry {
            [JsonProperty(Required = Required.Always)]
            public DateTime dt;
            
            [JsonProperty(Required = Required.Always)]
            public models.profiles.IUserProfileable visitor;
        }

        public sealed class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public VisitorEntry[] visitors;
        }
    }
}
