/*
 * Sends a changeMemberRank request carrying the target user's ID and the new rank value.
 */
namespace drataVio.core.actions
{
	public sealed class ChangeMemberRank : AbstractUserAction<DefaultResult>
	{
		public ChangeMemberRank(ActionButton button, int userID, int newRank) : base("changeMemberRank", button)
		{
			AddField("userID", userID);
			AddField("newRank", newRank);
		}
	}
}
