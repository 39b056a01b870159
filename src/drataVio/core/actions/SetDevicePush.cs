/*
 * Registers this device for push messages by sending the provider name and its registration ID,
 * without a button.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class SetDevicePush : AbstractAction<DefaultResult> {
        public SetDevicePush(string providerName, string registrationId) :
            base("setDevicePush") {

            AddField("providerName", providerName);
            AddField("registrationId", registrationId);
        }
    }
}
