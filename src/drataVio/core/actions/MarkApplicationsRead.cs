using Newtonsoft.Json;

namespace drataVio.core.actions {
    /// <summary>
    /// Sends the action name "markAchievementsRead", so it calls the same server action as
    /// MarkAchievementsRead.
    /// </summary>
    public sealed class MarkApplicationsRead : AbstractAction<DefaultResult> {
        public MarkApplicationsRead() :
            base("markAchievementsRead") {
        }
    }
}
