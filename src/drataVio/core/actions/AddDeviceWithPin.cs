/*
 * Sends a PIN under the addDeviceWithPin action, locking the button while pending.
 */
namespace drataVio.core.actions {
public class AddDeviceWithPin : AbstractUserAction<DefaultResult> {
	public AddDeviceWithPin(ActionButton button, string pin) : base("addDeviceWithPin", button) {
		AddField("pin", pin);
	}
}
}
