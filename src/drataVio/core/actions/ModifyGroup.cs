/*
 * Changes one group setting from a button: param goes out as field and value as value, both as
 * strings.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class ModifyGroup : AbstractUserAction<DefaultResult> {
        public ModifyGroup(ActionButton button, string param, string value) :
            base("modifyGroup", button) {

            AddField("field", param);
            AddField("value", value);
        }
    }
}
