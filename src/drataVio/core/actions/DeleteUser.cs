/*
 * Sends a parameterless deleteUser request and expects a DefaultResult.
 */
namespace drataVio.core.actions
{
	public class DeleteUser : AbstractUserAction<DefaultResult>
	{
		public DeleteUser(ActionButton button) : base("deleteUser", button) { }
	}
}
