/*
 * Sends a parameterless deleteGroup request and expects a DefaultResult.
 */
namespace drataVio.core.actions
{
	public sealed class DeleteGroup : AbstractUserAction<DefaultResult>
	{
		public DeleteGroup(ActionButton button) : base("deleteGroup", button) { }
	}
}
