/*
 * Infinite scroller specialised to show the user's quests.
 */
using drataVio.models;

namespace prefabs {
    public class QuestScroller : InfiniteScroller<User.UserQuest> {

    }
}
