/*
 * Changes one user setting from a button: param goes out as field and value as value, both as
 * strings.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class ModifyUser : AbstractUserAction<DefaultResult> {
        public ModifyUser(ActionButton button, string param, string value) :
            base("modifyUser", button) {

            AddField("field", param);
            AddField("value", value);
        }
    }
}
