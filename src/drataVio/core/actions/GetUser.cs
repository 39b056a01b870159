/*
 * Fetches one user's profile by ID with a GET action; the response's user field is typed to the
 * IUserProfileable interface and must be present.
 */
using drataVio.models.profiles;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class GetUser : AbstractAction<GetUser.Result> {
        public GetUser(int userID) :
            base("getUser", core.HttpMethod.Get) {

            AddField("userID", userID);
        }

        public class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public IUserProfileable user;
        }
    }
}
