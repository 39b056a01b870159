/*
 * Rejects the group application of the user given by userID, sent from a button.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RejectApplication : AbstractUserAction<DefaultResult> {
        public RejectApplication(ActionButton button, int userID) :
            base("rejectApplication", button) {

            AddField("userID", userID);
        }
    }
}
