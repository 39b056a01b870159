/*
 * Renames a device from a button, identifying it by the token of a GetDevices entry and sending
 * the new name.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class RenameDevice : AbstractUserAction<DefaultResult> {
        public RenameDevice(ActionButton button, GetDevices.UserDevice device, string newName) :
            base("renameDevice", button) {

            AddField("deviceToken", device.token);
            AddField("name", newName);
        }
    }
}
