/*
 * Removes the member with the given userID through a button-bound removeMember action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RemoveMember : AbstractUserAction<DefaultResult> {
        public RemoveMember(ActionButton button, int userID) :
            base("removeMember", button) {

            AddField("userID", userID);
        }
    }
}
