using static drataVio.models.Constants;

namespace drataVio.core.actions
{
	/** Action used to claim the quest reward by its ID */
	public sealed class ClaimQuestReward : AbstractUserAction<ClaimQuestReward.Reward>
	{
		public sealed class Reward : AResult
		{
			/// <summary>
			/// Holds the reward the server granted for the claimed quest.
			/// </summary>
			public Quest.QuestReward reward;
		}

		public ClaimQuestReward(ActionButton button, int questID) : base("claimQuestReward", button)
		{
			AddField("questID", questID);
		}
	}
}
