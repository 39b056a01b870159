namespace drataVio.core.actions
{
	public class CheckEmailExists : AbstractUserAction<CheckEmailExists.Result>
	{
		/// <summary>
		/// A GET request that passes null as the extra type mappings.
		/// </summary>
		public CheckEmailExists(ActionButton button, string email) : base("checkEmailExists", button, HttpMethod.Get, null)
		{
			AddField("email", email);
		}

		/** The result of a CheckEmailExists request */
		public class Result : AResult
		{
			public bool emailExists; // indicates whether the email is already taken
			/// <summary>
			/// Parsed from the server reply alongside emailExists.
			/// </summary>
			public bool uniquePrefix;
		}
	}
}
