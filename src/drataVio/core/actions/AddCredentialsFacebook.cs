/*
 * Sends a Facebook token to link the account; the reply carries only an account status string.
 */
namespace drataVio.core.actions {
using models;

public class AddCredentialsFacebook : AbstractAction<AddCredentialsFacebook.Result> {

	public sealed class Result : AResult {
		public string accountStatus;
	}
	
	public AddCredentialsFacebook(string facebookToken) : base("addCredentialsFacebook") {
		AddField("facebookToken", facebookToken);
	}
}
}
