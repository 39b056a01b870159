/*
 * Quest lifecycle states numbered from one, so zero matches no member.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestState
    {
        Upcoming = 1,

        Open = 2,

        Accepted = 3,

        Completed = 4,

        Expired = 5,

        Failed = 6,
    }
}
