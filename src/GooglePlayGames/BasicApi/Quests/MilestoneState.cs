/*
 * Milestone lifecycle states numbered from one, so zero matches no member.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    public enum MilestoneState
    {
        NotStarted = 1,

        NotCompleted = 2,

        CompletedNotClaimed = 3,

        Claimed = 4,
    }
}
