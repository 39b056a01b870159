/*
 * Asks the server via GET whether a user name is taken; the result also reports whether
 * credentials exist and whether the prefix is unique.
 */
namespace drataVio.core.actions
{
	public class CheckNameExists : AbstractUserAction<CheckNameExists.CheckNameExistsResult>
	{
		/** The result of an CheckNameExists request */
		public class CheckNameExistsResult : AResult
		{
			public bool nameExists;
			public bool credentialsExist;
			public bool uniquePrefix;
		}

		public CheckNameExists(ActionButton button, string username) : base("checkNameExists", button, HttpMethod.Get, null)
		{
			AddField("name", username);
		}
	}
}
