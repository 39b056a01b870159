/*
 * Builds the start-up request, which reports device identity, platform, language, app version,
 * socket ID and the newest known chat message IDs, plus an access token when one is given. On
 * success it passes the returned token to the device identifier and opens the PIN entry screen
 * when the account has an active PIN.
 */
using GameAnalyticsSDK;
using drataVio.models.chat;
using Newtonsoft.Json;
using prefabs;
using UnityEngine;

namespace drataVio.core.actions {
    public sealed class InitApp: AbstractAction<InitApp.Result> {
        public InitApp(string socketID, string accessToken = "") :
            base("initApp") {

            DeviceIdentifier identifier = App.instance.deviceIdentifier;
            AddField("udid", identifier.GetUdid());
            AddField("udidType", identifier.GetUdidType());
            
            // Application.platform is Unity's RuntimePlatform enum, sent as its integer value.
            AddField("platform", (int) Application.platform);
            AddField("platformName", identifier.GetPlatformName());
            // The extra device details go as one JSON string rather than as separate fields.
            AddField("deviceInfos", JsonConvert.SerializeObject(identifier.GetAdditionalDeviceInfos()));
            AddField("token", identifier.GetToken());
            
            AddField("lang", App.Culture.TwoLetterISOLanguageName);
            AddField("v", App.APP_VERSION);
            AddField("socketID", socketID);
            AddField("globalMessageID", Chat.GetMaxMessageID("global"));
            AddField("groupMessageID", Chat.GetMaxMessageID("group"));

            // With the empty default the field is left out entirely rather than sent blank.
            if (!string.IsNullOrEmpty(accessToken)) {
                AddField("accessToken", accessToken);
            }
        }

        protected override void OnSuccess(Result result) {
            App.instance.deviceIdentifier.MaybeUpdate(result.token);

            if (result.hasActivePin) {
                Fullscreen.Show("enterPin");
            }
        }

        public sealed class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public bool hasActivePin;
            [JsonProperty(Required = Required.Always)]
            public string token;
        }
    }
}
