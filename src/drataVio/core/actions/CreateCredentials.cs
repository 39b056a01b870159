/*
 * Sends an email and password pair in a createCredentials request, expecting a DefaultResult.
 */
namespace drataVio.core.actions
{
	public class CreateCredentials : AbstractUserAction<DefaultResult>
	{
		public CreateCredentials(ActionButton button, string email, string password) : base("createCredentials", button)
		{
			AddField("email", email);
			AddField("password", password);
		}
	}
}
