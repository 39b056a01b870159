/*
 * Sends the markAchievementsRead action with no fields and no button, expecting a default result.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class MarkAchievementsRead : AbstractAction<DefaultResult> {
        public MarkAchievementsRead() :
            base("markAchievementsRead") {
        }
    }
}
