/*
 * Requests a device PIN for the given email through a button-bound sendDevicePin action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class SendDevicePin : AbstractUserAction<DefaultResult> {
        public SendDevicePin(ActionButton button, string email) :
            base("sendDevicePin", button) {

            AddField("email", email);
        }
    }
}
