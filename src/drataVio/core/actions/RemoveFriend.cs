/*
 * Removes a friend by sending the profile's userID, and parses the reply as GetUser's result
 * holding one user profile.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RemoveFriend : AbstractUserAction<GetUser.Result> {
        public RemoveFriend(ActionButton button, models.profiles.IUserProfile user) :
            base("removeFriend", button) {

            AddField("userID", user.userID);
        }
    }
}
