/*
 * Sends the same modifyUser field and value pair as ModifyUser, but without a button to tie the
 * request to.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class ModifyUserSystem : AbstractAction<DefaultResult> {
        public ModifyUserSystem(string param, string value) :
            base("modifyUser") {

            AddField("field", param);
            AddField("value", value);
        }
    }
}
