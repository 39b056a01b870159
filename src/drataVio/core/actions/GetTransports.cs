/*
 * Defines a parameterless GET action that returns transport entries, each with a ware type, a
 * result string, an amount and a timestamp.
 */
using System;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class GetTransports : AbstractAction<GetTransports.Result> {
        public GetTransports() :
            base("getTransports", core.HttpMethod.Get) {
        }

        public sealed class TransportEntry {
            /// <summary>
            /// Every entry field is Required.Always, so an entry that omits any of these four
            /// values, or sets one to null, fails to deserialize.
            /// </summary>
            [JsonProperty(Required = Required.Always)]
            public string wareType;
            
            [JsonProperty(Required = Required.Always)]
            public string result;
            
            [JsonProperty(Required = Required.Always)]
            public int amount;
            
            [JsonProperty(Required = Required.Always)]
            public DateTime dt;
        }

        public sealed class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public TransportEntry[] transports;
        }
    }
}
