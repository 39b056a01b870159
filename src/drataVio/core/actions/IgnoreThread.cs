/*
 * Turns ignoring of one thread on or off for the identity ignoreAs, under the server action name
 * setIgnoreThread.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    internal class IgnoreThread : AbstractUserAction<DefaultResult> {
        public IgnoreThread(ActionButton button, int threadID, string ignoreAs, bool doIgnore) :
            base("setIgnoreThread", button) {

            AddField("threadID", threadID);
            AddField("ignoreAs", ignoreAs);
            // The flag travels as 1 or 0.
            AddField("ignoreThread", doIgnore ? 1 : 0);
        }
    }
}
