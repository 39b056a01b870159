/*
 * Sends the profile's userID to add a friend; the reply is parsed as GetUser.Result.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
public sealed class AddFriend : AbstractUserAction<GetUser.Result>
{
	public AddFriend(ActionButton button, IUserProfile user) : base("addFriend", button)
	{
		AddField("userID", user.userID);
	}
}
}
