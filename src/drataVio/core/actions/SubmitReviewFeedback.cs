/*
 * Sends free-text review feedback from a button as the single field feedback.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SubmitReviewFeedback : AbstractUserAction<DefaultResult> {
        public SubmitReviewFeedback(ActionButton button, string feedback) :
            base("submitReviewFeedback", button) {

            AddField("feedback", feedback);
        }
    }
}
