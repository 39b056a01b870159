/*
 * Marks the quest with the given questID as tracked, sent from a button.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class TrackQuest : AbstractUserAction<DefaultResult> {
        public TrackQuest(ActionButton button, int questID) :
            base("trackQuest", button) {

            AddField("questID", questID);
        }
    }
}
