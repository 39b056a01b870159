/*
 * Marks the tutorial step with the given name as read, with no button involved.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SetTutorialStepRead : AbstractAction<DefaultResult> {
        public SetTutorialStepRead(string name) :
            base("setTutorialStepRead") {

            AddField("name", name);
        }
    }
}
