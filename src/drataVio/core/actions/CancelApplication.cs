/*
 * Sends a cancelApplication request carrying the group ID, with no success handling overridden.
 */
namespace drataVio.core.actions
{
	public sealed class CancelApplication : AbstractUserAction<DefaultResult>
	{
		public CancelApplication(ActionButton button, int groupID) : base("cancelApplication", button)
		{
			AddField("groupID", groupID);
		}
	}
}
