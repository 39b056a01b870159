/*
 * Sends an email address to attach credentials; there is no local validation.
 */
namespace drataVio.core.actions {
public class AddCredentials : AbstractUserAction<DefaultResult> {
	public AddCredentials(ActionButton button, string email) : base("addCredentials", button) {
		AddField("email", email);
	}
}
}
