/*
 * Sends a group application as groupID and message fields, with no local checks.
 */
namespace drataVio.core.actions {
public sealed class AddApplication : AbstractUserAction<DefaultResult> {

	public AddApplication(ActionButton button, int groupID, string message) : base(@"addApplication", button) {
		AddField("groupID", groupID);
		AddField("message", message);
	}
}
}
