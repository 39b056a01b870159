/*
 * Sends a user ID to add to a group; no local checks.
 */
namespace drataVio.core.actions {
public sealed class AddMember : AbstractUserAction<DefaultResult> {
	
	public AddMember(ActionButton button, int userID) : base("addMember", button) {
		AddField("userID", userID);
	}
}
}
