/*
 * Searches users by name with a GET request from a button, starting at offset, which defaults to
 * 0, and returns profiles typed to IUserProfileable.
 */
using drataVio.models.profiles;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SearchUsers : AbstractUserAction<SearchUsers.Result> {
        public SearchUsers(ActionButton button, string searchTerm, int offset = 0) :
            base("searchUsers", button, HttpMethod.Get) {

            AddField("name", searchTerm);
            AddField("offset", offset);
        }

        public class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public IUserProfileable[] users;
        }
    }
}
