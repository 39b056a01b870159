/*
 * Drives the running game through its account, settings, sound, menu, review and tutorial screens
 * by calling their click and value-change handlers directly, then checks both what reached the
 * server and what the screen shows. Server answers are arranged in advance through _game.server:
 * SetUser posts a changed user model, and Next queues the answer for one action; the requests the
 * game sent are read back with _game.Requests and Await. Most tests open a page or window, act,
 * wait for a condition with Until, and hide the window again. All tests share one game in the
 * "game" collection, so a test that changes settings, language or tutorial state puts it back at
 * its end.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.town;
using example;
using prefabs;
using scene;
using scene.audio;
using scene.ui;

namespace Game.Tests
{
    // Jobs 4 (account), 5 (settings, sound and music), 27 (tutorial hints), 30 (menu, review, support).
    [Collection("game")]
    public class AccountAndSettingsTests
    {
        /// <summary>
        /// SetSettings sends exactly these eight keys, each true unless it is named as off; a
        /// setting left out of this list is never written by it.
        /// </summary>
        private static readonly string[] SETTINGS = { "music", "sound", "buildingLevel", "pushMessages", "friendlist", "info", "chat_global", "questTracking" };

        /// <summary>
        /// The game instance shared by every test of the "game" collection; pages, dialogs and
        /// server state carry over from one test to the next.
        /// </summary>
        private readonly GameFixture _game;

        public AccountAndSettingsTests(GameFixture game) { _game = game; }

        /// <summary>
        /// Passes the condition and the wait limit in seconds on to GameFixture.Until; callers wrap
        /// the result in Assert.True, so a condition that stays false fails the test.
        /// </summary>
        private static bool Until(Func<bool> done, float seconds = 10f) => GameFixture.Until(done, seconds);

        // The server's user model changed as the server would change it; the next POST answer carries it.
        private void SetUser(string members) => _game.server.Post("models", "{\"user\": " + members + "}");

        /// <summary>
        /// Builds the whole settings object: SetSettings("music") posts {"user": {"settings":
        /// {"music": false, "sound": true, ...}}} with the other seven keys true, and SetSettings()
        /// posts all eight as true.
        /// </summary>
        private void SetSettings(params string[] off) =>
            SetUser("{\"settings\": {" + string.Join(", ", SETTINGS.Select(s => "\"" + s + "\": " + (off.Contains(s) ? "false" : "true"))) + "}}");

        /// <summary>
        /// action and answer are pasted into raw JSON without escaping, so answer must be the
        /// remaining members of an object, e.g. "\"statusCode\": 4, \"msg\": \"Wrong PIN\"".
        /// </summary>
        private void Next(string action, string answer) => _game.server.Post("next", "{\"action\": \"" + action + "\", " + answer + "}");

        /// <summary>
        /// Waits for a request of that action (and, when field is given, one whose "field" member
        /// equals it), then returns the last match, so a repeated action yields its newest request;
        /// the failure message names the action.
        /// </summary>
        private JObject Await(string action, string field = null)
        {
            Assert.True(Until(() => _game.Requests(action).Any(r => field == null || (string)r["field"] == field)), action + " did not reach the server");
            return _game.Requests(action).Last(r => field == null || (string)r["field"] == field);
        }

        /// <summary>
        /// The app's one shared dialog; tests read its title and message and close it with btn1 or
        /// btn2.
        /// </summary>
        private static Dialog Dialog => App.instance.dialog;

        private static void Answer(Button button)
        {
            // Fires the button's onClick event as a real click would, then waits for the dialog to
            // close, so the next AssertDialog cannot match the old dialog still open.
            button.onClick.Invoke();
            Assert.True(Until(() => !Dialog.gameObject.activeSelf));
        }

        private static void AssertDialog(string title, string message)
        {
            // The dialog may open only once a server answer arrives, so its shown state is awaited
            // before title and message are compared.
            Assert.True(Until(() => Dialog.gameObject.activeSelf));
            Assert.Equal(title, Dialog.title.text);
            Assert.Equal(message, Dialog.message.text);
        }

        private static T Row<T>(string name = null) where T : Component =>
            GameFixture.Page<SettingsPage>("settings").GetComponentsInChildren<T>(true).First(r => name == null || r.name == name);

        private static SettingsPage OpenSettings()
        {
            // Shows the window first, so the page returned is the one now on screen.
            Window.Show("settings");
            return GameFixture.Page<SettingsPage>("settings");
        }

        // App.Quit and App.Reload ask the engine to quit; the flag is cleared first so each test sees its own request.
        private static void ExpectQuit(Action act)
        {
            typeof(Application).GetField("QuitRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            act();
            // Passes only when act leads to a quit request within the wait limit; since the flag
            // was just cleared, an earlier test's request cannot satisfy it.
            Assert.True(Until(() => EngineHost.QuitRequested));
        }

        [Fact]
        public void NameOrLoginChecksTheNameSetsItAndStartsTheIntro()
        {
            var page = GameFixture.Page<NameOrLogin>("nameOrLogin");
            // An empty name on the server makes the refresh bring up the name page.
            SetUser("{\"name\": \"\"}");
            new Refresh().Run();
            Assert.True(Until(() => page.isActiveAndEnabled));
            // The input starts with a default name made of the localized "soldier" text and a
            // number.
            Assert.Equal(Models.i18n.Get("soldier") + " 1001", page.input.text);

            // A padded two-letter name leaves submit disabled at once, with no server check
            // awaited.
            page.input.text = " ab ";
            page.OnUsernameValueChanged();
            Assert.False(page.usernameSubmit.interactable);

            // The queued answer reports the name as taken and not a unique prefix, so the taken
            // error and the hint appear and submit stays disabled.
            Next("checkNameExists", "\"result\": {\"nameExists\": true, \"uniquePrefix\": false}");
            page.input.text = "Mabel";
            page.OnUsernameValueChanged();
            Assert.True(Until(() => page.usernameTakenError.gameObject.activeSelf));
            Assert.True(page.hintContainer.activeSelf);
            Assert.False(page.usernameSubmit.interactable);

            // the login link and back
            page.OnLoginWithAccountClick();
            Assert.True(GameFixture.Page<LoginWithCredentials>("loginWithCredentials").isActiveAndEnabled);
            GameFixture.Page<LoginWithCredentials>("loginWithCredentials").OnCloseClick();
            Assert.True(page.isActiveAndEnabled);

            // a unique prefix needs no second check
            _game.ClearRequests();
            // Requests were cleared just before, so the final assertion sees only checks sent from
            // here: "Dust" is checked, and extending it to "Dusty" sends none.
            page.input.text = "Dust";
            page.OnUsernameValueChanged();
            Assert.True(Until(() => page.usernameSubmit.interactable));
            page.input.text = "Dusty";
            page.OnUsernameValueChanged();
            Assert.True(page.usernameSubmit.interactable);
            Assert.Equal(new[] { "Dust" }, _game.Requests("checkNameExists").Select(r => (string)r["name"]));

            // The server's name is set before submitting so the answer brings the chosen name back
            // to the client.
            SetUser("{\"name\": \"Dusty\"}");
            page.OnSubmitUsernameClick();
            // The modifyUser request carries field "name" and the input's text as its value.
            Assert.Equal("Dusty", (string)Await("modifyUser", "name")["value"]);
            // the intro begins, flies over the map and ends in the town
            var hud = UiController.headUpDisplay;
            Assert.True(Until(() => hud.introUi.activeSelf && !page.gameObject.activeSelf));
            // Allowed 30 seconds, since the intro runs over many frames before the town's default
            // state, the town and the main HUD are all active.
            Assert.True(Until(() => !hud.introUi.activeSelf && GameController.instance._stateHistory.Peek() is TownController.DefaultState
                && GameController.instance.town.IsActive() && hud.main.gameObject.activeSelf, 30f));
            // Two states in the history, with the town's default state on top.
            Assert.Equal(2, GameController.instance._stateHistory.Count);
        }

        [Fact]
        public void VerifyEmailResendsAndChecksAChangedAddress()
        {
            var page = GameFixture.Page<VerifyEmail>("verifyEmail");
            // Needing verification makes the refresh open the page, prefilled with the stored
            // address and offering a plain resend.
            SetUser("{\"needsVerification\": true}");
            new Refresh().Run();
            Assert.True(Until(() => page.isActiveAndEnabled));
            Assert.Equal("dusty@example.com", page.emailInput.text);
            Assert.Equal(Models.i18n.Get("verify.email.resend"), page.changeAndResendText.text);

            page.OnResendClick();
            Assert.Equal("dusty@example.com", (string)Await("resendEmailVerification")["email"]);
            // The resend is confirmed by a dialog whose keys are used as they stand.
            AssertDialog(Models.i18n.Get("verify.email.resended.title"), Models.i18n.Get("verify.email.resended.message"));
            Answer(Dialog.btn1);

            // another address: not an address, then a free one
            page.emailInput.text = "dusty@";
            page.OnEmailValueChanged();
            // Editing the address switches the button label to the change-and-resend text, and an
            // incomplete address disables the button.
            Assert.Equal(Models.i18n.Get("verify.email.changeAndResend"), page.changeAndResendText.text);
            Assert.False(page.changeAndResendButton.interactable);
            page.emailInput.text = "dusty@example.org";
            page.OnEmailValueChanged();
            // A complete, different address is checked with checkEmailExists; the default answer
            // leaves it free, so the button becomes enabled.
            Assert.Equal("dusty@example.org", (string)Await("checkEmailExists")["email"]);
            Assert.True(Until(() => page.changeAndResendButton.interactable));

            // verified, and named: the page closes
            SetUser("{\"needsVerification\": false}");
            new Refresh().Run();
            Assert.True(Until(() => !page.gameObject.activeSelf));
        }

        [Fact]
        public void EnterPinSendsAPinAndKeepsTheWrongOneOpen()
        {
            var page = GameFixture.Page<EnterPin>("enterPin");
            Fullscreen.Show("enterPin");
            // With both inputs empty, neither submit nor send-PIN is enabled.
            Assert.False(page.submitButton.interactable);
            Assert.False(page.sendPinButton.interactable);

            page.emailInput.text = "dusty@example.com";
            page.OnEmailValueChanged();
            page.OnSendPinClick();
            // The PIN request carries the entered address, and a dialog confirms it was sent.
            Assert.Equal("dusty@example.com", (string)Await("sendDevicePin")["email"]);
            AssertDialog(Models.i18n.Get("enterPin.sent.title"), Models.i18n.Get("enterPin.sent.text"));
            Answer(Dialog.btn1);

            // a wrong PIN: the server's message, and the page stays
            Next("addDeviceWithPin", "\"statusCode\": 4, \"msg\": \"Wrong PIN\"");
            page.pinInput.text = "0000";
            page.OnPinValueChanged();
            page.OnSubmitClick();
            AssertDialog(Models.i18n.Get("error"), "Wrong PIN");
            Answer(Dialog.btn1);
            // The page stays open for another try; Fullscreen.Hide closes it for the following
            // tests.
            Assert.True(page.isActiveAndEnabled);
            Fullscreen.Hide();
        }

        [Fact]
        public void LoginWithCredentialsSendsEmailAndPasswordAndCloses()
        {
            var page = GameFixture.Page<LoginWithCredentials>("loginWithCredentials");
            Fullscreen.Show("loginWithCredentials");
            // An address without a top-level part keeps login disabled; the next address has a
            // trailing space, is accepted, and is sent trimmed, as the email assertion shows.
            page.emailInput.text = "dusty@example";
            page.passwordInput.text = "secret";
            page.OnInputValueChanged();
            Assert.False(page.loginButton.interactable);
            page.emailInput.text = "dusty@example.com ";
            page.OnInputValueChanged();
            Assert.True(page.loginButton.interactable);

            page.OnLoginClick();
            var request = Await("createCredentials");
            Assert.Equal("dusty@example.com", (string)request["email"]);
            Assert.Equal("secret", (string)request["password"]);
            // A successful login closes both the page and the fullscreen layer.
            Assert.True(Until(() => !page.gameObject.activeSelf && !Scenes.fullscreen.gameObject.activeSelf));
        }

        [Fact]
        public void AddCredentialsFromTheWebAccountRowChecksAndAddsTheAddress()
        {
            OpenSettings();
            var row = Row<WebAccountSettingEntity>();
            // The web account row reads as connected, yet its button still opens the
            // add-credentials page with submit disabled.
            Assert.Equal(Models.i18n.Get("connected"), row.buttonText.text);
            row.OnButtonClick();
            var page = GameFixture.Page<AddCredentialsPage>("addCredentials");
            Assert.True(page.isActiveAndEnabled);
            Assert.False(page.submitButton.interactable);

            // The queued answer says the address exists; Frames lets that answer be handled before
            // submit is checked to stay disabled.
            Next("checkEmailExists", "\"result\": {\"emailExists\": true, \"uniquePrefix\": false}");
            page.emailInput.text = "mabel@example.com";
            page.OnEmailValueChanged();
            Assert.Equal("mabel@example.com", (string)Await("checkEmailExists")["email"]);
            GameFixture.Frames();
            Assert.False(page.submitButton.interactable);

            // A different address gets the default answer, which enables submit.
            page.emailInput.text = "dusty@example.net";
            page.OnEmailValueChanged();
            Assert.True(Until(() => page.submitButton.interactable));
            page.OnSubmitClick();
            Assert.Equal("dusty@example.net", (string)Await("addCredentials")["email"]);
            AssertDialog(Models.i18n.Get("addCredentialsSuccessfulTitle"), Models.i18n.Get("addCredentialsSuccessfulText"));
            // The page is already closed while the success dialog is still open.
            Assert.False(page.gameObject.activeSelf);
            Answer(Dialog.btn1);
            Window.Hide();
        }

        [Fact]
        public void DevicesAreListedRenamedAndDeleted()
        {
            var settings = OpenSettings();
            var manager = settings.deviceManager;
            // The device manager starts hidden; the toggle shows its scroller with the devices of
            // the server data.
            Assert.False(manager.gameObject.activeSelf);
            manager.OnToggleClick();
            Assert.True(Until(() => manager.deviceScroller.gameObject.activeSelf));
            Assert.True(GameFixture.Shows("Dusty's phone") && GameFixture.Shows("Tablet"));
            var entries = manager.deviceScroller.GetComponentsInChildren<DeviceEntry>();
            var phone = entries.First(e => e.deviceName.text == "Dusty's phone");
            var tablet = entries.First(e => e.deviceName.text == "Tablet");
            // this device can not be deleted
            Assert.False(phone.buttonDelete.gameObject.activeSelf);
            Assert.True(tablet.buttonDelete.gameObject.activeSelf);
            // The other device shows a delete button and an iOS icon.
            Assert.True(tablet.iosIcon.gameObject.activeSelf);

            tablet.OnEditDeviceNameClick();
            Assert.True(tablet.editContainer.activeSelf);
            tablet.newName.text = " ab ";
            tablet.OnSubmitDeviceNameClick();
            // A padded two-letter name is refused with the minimum-length error dialog.
            AssertDialog(Models.i18n.Get("error"), Models.i18n.Get("deviceName.minLengthError"));
            Answer(Dialog.btn1);

            _game.ClearRequests();
            tablet.newName.text = "Old tablet";
            tablet.OnSubmitDeviceNameClick();
            // The rename carries the device's token and the trimmed new name; a getDevices request
            // follows, and the edit box closes.
            var rename = Await("renameDevice");
            Assert.Equal("device-2", (string)rename["deviceToken"]);
            Assert.Equal("Old tablet", (string)rename["name"]);
            Await("getDevices");
            Assert.False(tablet.editContainer.activeSelf);

            _game.ClearRequests();
            // Deleting asks first; btn1 confirms, sending deleteDevice with the token and
            // reloading the list.
            tablet.OnDeleteDeviceClick();
            AssertDialog(Models.i18n.Get("deleteDeviceTitle"), Models.i18n.Get("deleteDeviceText"));
            Answer(Dialog.btn1);
            Assert.Equal("device-2", (string)Await("deleteDevice")["deviceToken"]);
            Await("getDevices");
            Window.Hide();
        }

        [Fact]
        public void FacebookAndGooglePlayLinkingStopWhereNoOneIsSignedIn()
        {
            OpenSettings();
            _game.ClearRequests();
            var facebook = Row<FacebookSettingEntity>();
            Assert.Equal(Models.i18n.Get("connect"), facebook.buttonText.text);
            // the Facebook login is refused: no token, nothing sent, nothing shown
            facebook.OnButtonClick();
            GameFixture.Frames();
            // No request for linking is sent and no dialog opens.
            Assert.Empty(_game.Requests("addCredentialsFacebook"));
            Assert.False(Dialog.gameObject.activeSelf);

            var play = Row<PlayAccountSettingEntity>();
            Assert.Equal(Models.i18n.Get("setting_playAccountGooglePlay"), play.labelText.text);
            // With no play account signed in, the row shows a not-connected dialog and never sends
            // checkGooglePlayConnection.
            play.OnButtonClick();
            AssertDialog(Models.i18n.Get("googlePlayNotConnectedTitle"), Models.i18n.Get("googlePlayNotConnectedText"));
            Answer(Dialog.btn1);
            Assert.Empty(_game.Requests("checkGooglePlayConnection"));
            Window.Hide();
        }

        [Fact]
        public void ResetAndDeleteAccountAskFirstThenQuit()
        {
            OpenSettings();
            _game.ClearRequests();
            var reset = Row<ResetAccountSettingEntity>();
            reset.OnButtonClick();
            AssertDialog(Models.i18n.Get("resetAccountDialogTitle"), Models.i18n.Get("resetAccountDialogText"));
            // btn2 declines, and even after a few frames no resetUser request has gone out.
            Answer(Dialog.btn2);
            GameFixture.Frames();
            Assert.Empty(_game.Requests("resetUser"));

            // Confirming with btn1 sends resetUser and then asks to quit; the delete row works the
            // same way with its own dialog and deleteUser.
            ExpectQuit(() => {
                reset.OnButtonClick();
                Answer(Dialog.btn1);
                Await("resetUser");
            });
            ExpectQuit(() => {
                Row<DeleteAccountSettingEntity>().OnButtonClick();
                AssertDialog(Models.i18n.Get("deleteAccountDialogTitle"), Models.i18n.Get("deleteAccountDialogText"));
                Answer(Dialog.btn1);
                Await("deleteUser");
            });
            Window.Hide();
        }

        [Fact]
        public void MenuOpensPagesTheSupportSiteAndLogsOut()
        {
            // The HUD's menu button opens the menu page in the window under the menu title.
            UiController.headUpDisplay.main.bottomRight.OnShowMainMenuClick();
            var menu = GameFixture.Page<MenuPage>("menu");
            Assert.True(menu.isActiveAndEnabled);
            Assert.Equal(Models.i18n.Get("game.menu"), Scenes.window.titleText.text);

            // Opening a content page replaces the menu in the same window and retitles it.
            menu.OnContentButtonClick("settings");
            Assert.True(GameFixture.Page<SettingsPage>("settings").isActiveAndEnabled);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(Models.i18n.Get("settings"), Scenes.window.titleText.text);

            Window.Show("menu");
            // Only the prefix of the opened address is checked.
            menu.OnOpenExternalClick("support");
            Assert.StartsWith("http://support.studio.example/", EngineHost.LastOpenedUrl);

            ExpectQuit(() => {
                // Logging out sends logoutUser and then asks to quit.
                menu.OnLogoutButtonClick();
                Await("logoutUser");
            });
            Window.Hide();
        }

        [Fact]
        public void ReviewPopupLeadsToTheStoreOrSendsFeedback()
        {
            // Looked up anew each time, since the popup appears only after the pushed event and is
            // gone once finished; null while absent.
            ReviewPopup Popup() => App.instance.baseUI.GetComponentInChildren<ReviewPopup>();
            // Pushes an askForReviewEvent as the server would.
            _game.server.Post("push", "[{\"$type\": \"askForReviewEvent\"}]");
            Assert.True(Until(() => Popup() != null));
            var popup = Popup();
            Assert.True(popup.initialPage.activeSelf);
            popup.OnGreatButtonClick();
            Assert.True(popup.reviewPage.activeSelf);
            popup.OnReviewButtonClick();
            // The store link is built from the app's bundle identifier, and the popup closes
            // afterwards.
            Assert.Equal("market://details?id=" + Application.bundleIdentifier, EngineHost.LastOpenedUrl);
            Assert.True(Until(() => Popup() == null));

            _game.server.Post("push", "[{\"$type\": \"askForReviewEvent\"}]");
            Assert.True(Until(() => Popup() != null));
            popup = Popup();
            popup.OnOkButtonClick();
            Assert.True(popup.feedbackPage.activeSelf);
            // Whitespace-only feedback is refused with the length error, and the popup stays open.
            popup.feedback.text = "  ";
            popup.OnSubmitFeedbackClick();
            AssertDialog(Models.i18n.Get("error"), Models.i18n.Get("review.feedback.length"));
            Answer(Dialog.btn1);
            popup.feedback.text = "More maps, please.";
            popup.OnSubmitFeedbackClick();
            // Feedback is sent as typed, then the popup closes.
            Assert.Equal("More maps, please.", (string)Await("submitReviewFeedback")["feedback"]);
            Assert.True(Until(() => Popup() == null));
        }

        [Fact]
        public void SoundAndMusicSettingsSetTheMixerAndTheSources()
        {
            var sound = UnityEngine.Object.FindObjectOfType<SoundController>();
            // Reads an exposed mixer value: music starts at -8 and sound at 0, and a muted group
            // drops to -80.
            float Volume(string name) { sound.master.GetFloat(name, out var v); return v; }
            AudioSource Source(AudioSource[] sources, string name) => sources.First(s => s.name == name);
            Assert.Equal(-8f, Volume("musicVol"));
            Assert.Equal(0f, Volume("soundVol"));
            OpenSettings();
            var music = Row<SettingsEntity>("music");

            // The server's next user model already has music off, so its answer agrees with the
            // toggle.
            SetSettings("music");
            // The click sound is stopped first, so isPlaying proves the row played it.
            Source(sound.soundSources, "buttonClick").Stop();
            music.OnButtonClick();
            Assert.True(Source(sound.soundSources, "buttonClick").isPlaying);
            // The setting goes out as "0", and music falls to -80 once the client sees it off.
            Assert.Equal("0", (string)Await("modifyUser", "music")["value"]);
            Assert.True(Until(() => !Settings.MUSIC.IsEnabled()));
            Assert.Equal(-80f, Volume("musicVol"));
            Assert.Equal(Models.i18n.Get("off"), music.buttonText.text);

            // Turning sound off also drops the ambient group to -80.
            SetSettings("music", "sound");
            Row<SettingsEntity>("sound").OnButtonClick();
            Assert.True(Until(() => !Settings.SOUND.IsEnabled()));
            Assert.Equal(-80f, Volume("soundVol"));
            Assert.Equal(-80f, Volume("ambientVol"));

            // back on: the default music and ambience play again
            Source(sound.musicSources, "default").Stop();
            // All settings on; one click on the music row restores both volumes.
            SetSettings();
            music.OnButtonClick();
            Assert.True(Until(() => Settings.MUSIC.IsEnabled() && Settings.SOUND.IsEnabled()));
            Assert.Equal(-8f, Volume("musicVol"));
            Assert.Equal(0f, Volume("soundVol"));
            Assert.True(Source(sound.musicSources, "default").isPlaying);
            Assert.True(Source(sound.ambientSources, "default").isPlaying);
            Window.Hide();

            // spent coins are heard
            Source(sound.soundSources, "coinsSpent").Stop();
            // A lower coin count after a refresh plays the coins-spent sound; 250 is then put back
            // and awaited so later tests start from it.
            SetUser("{\"coin\": 240}");
            new Refresh().Run();
            Assert.True(Until(() => Source(sound.soundSources, "coinsSpent").isPlaying));
            SetUser("{\"coin\": 250}");
            new Refresh().Run();
            Assert.True(Until(() => Models.user.coin == 250));
        }

        [Fact]
        public void SettingRowTogglesTheSettingOnTheServerAndTheScreen()
        {
            OpenSettings();
            var row = Row<SettingsEntity>("info");
            // The info setting switches the info overlay on and off, and the row shows the
            // localized label and state.
            var overlay = GameController.instance.infoOverlay;
            Assert.Equal(Models.i18n.Get("setting_info"), row.labelText.text);
            Assert.Equal(Models.i18n.Get("on"), row.buttonText.text);
            Assert.True(overlay.gameObject.activeSelf);

            SetSettings("info");
            row.OnButtonClick();
            // Off goes out as "0"; the overlay then hides and the row reads off.
            Assert.Equal("0", (string)Await("modifyUser", "info")["value"]);
            Assert.True(Until(() => !overlay.gameObject.activeSelf));
            Assert.Equal(Models.i18n.Get("off"), row.buttonText.text);

            SetSettings();
            row.OnButtonClick();
            Assert.True(Until(() => overlay.gameObject.activeSelf));
            Assert.Equal(Models.i18n.Get("on"), row.buttonText.text);

            // building levels: the town's buildings follow the setting, a destroyed one no longer does
            var building = Controllers.town.buildingList.First();
            // A copy of a town building is created and destroyed, with frames between, before the
            // building-level setting changes.
            var copy = UnityEngine.Object.Instantiate(building, building.transform.parent);
            GameFixture.Frames(0.1f);
            UnityEngine.Object.Destroy(copy.gameObject);
            GameFixture.Frames(0.1f);
            SetSettings("buildingLevel");
            Row<SettingsEntity>("buildingLevel").OnButtonClick();
            // The original building's level text hides, while the destroyed copy's stays as it
            // was.
            Assert.True(Until(() => !building.infoText.gameObject.activeSelf) && copy.infoText.gameObject.activeSelf);
            SetSettings();
            Row<SettingsEntity>("buildingLevel").OnButtonClick();
            Assert.True(Until(() => building.infoText.gameObject.activeSelf));
            Window.Hide();
        }

        [Fact]
        public void PushRegistrationReachesTheServer()
        {
            // the push service hands the app its registration id (the plain stand-in never does)
            var registered = (Delegate)typeof(UTNotifications.Manager).GetField("OnSendRegistrationId",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UTNotifications.Manager.Instance);
            // Invokes the private registration delegate with a provider name and an id, which the
            // app passes on in setDevicePush.
            registered.DynamicInvoke("FCM", "registration-1");
            var push = Await("setDevicePush");
            Assert.Equal("FCM", (string)push["providerName"]);
            Assert.Equal("registration-1", (string)push["registrationId"]);
        }

        [Fact]
        public void LanguageChangeIsAskedStoredAndReloads()
        {
            OpenSettings();
            var language = Row<LanguageSettingsEntity>();
            var box = language.languageOptions;
            Assert.Equal("en", box.label.text);
            // Opens the language box each time and returns the option button whose label equals
            // the code.
            Button Pick(string code)
            {
                box.OnClick();
                return box.list.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == code);
            }

            Pick("de").onClick.Invoke();
            AssertDialog(Models.i18n.Get("settings.language.change.title"), Models.i18n.Get("settings.language.change.text"));
            // btn2 cancels: the label and the stored language both stay "en".
            Answer(Dialog.btn2);
            Assert.Equal("en", box.label.text);
            Assert.Equal("en", DataStore.GetString("language"));

            // Confirming stores the new language and its index, 1 for "de", sets the matching
            // flag, and asks to quit.
            ExpectQuit(() => {
                Pick("de").onClick.Invoke();
                Answer(Dialog.btn1);
            });
            Assert.Equal("de", DataStore.GetString("language"));
            Assert.Equal(1, DataStore.GetInt("languageIndex"));
            Assert.Equal("de", language.countryFlag.sprite.name);

            // English is put back in the store, the box and the flag by hand so later tests see
            // it.
            DataStore.SetString("language", "en");
            DataStore.SetInt("languageIndex", 0);
            box.SetValue(0);
            language.countryFlag.sprite = box.valueSprite;
            Window.Hide();
        }

        [Fact]
        public void TutorialHintIsQueuedShownAndCompletedOnce()
        {
            // The completed steps are saved, then posted without "telegraphReady" so that step is
            // open again; the empty town model posted next is a town change that queues its hint.
            var steps = Models.user.tutorial.ToArray();
            SetUser("{\"tutorial\": [" + string.Join(", ", steps.Where(t => t != "telegraphReady").Select(t => "\"" + t + "\"")) + "]}");
            _game.server.Post("models", "{\"town\": {}}");
            new Refresh().Run();
            var text = Models.i18n.Get("tutorial.step.telegraphReady");
            Assert.True(Until(() => GameFixture.Shows(text)));
            // Once shown, the hint is completed on the server through modifyUser with field
            // tutorialComplete.
            Assert.Equal("telegraphReady", (string)Await("modifyUser", "tutorialComplete")["value"]);
            Assert.Contains("telegraphReady", Models.user.tutorial);
            // Feedback.Next dismisses the hint.
            Feedback.Next();
            Assert.True(Until(() => !GameFixture.Shows(text)));

            // completed: the next town change queues it no more
            _game.ClearRequests();
            _game.server.Post("models", "{\"town\": {}}");
            new Refresh().Run();
            // The refresh request and a few frames are awaited, so a hint queued again would
            // already be showing.
            Await("refresh");
            GameFixture.Frames();
            Assert.False(GameFixture.Shows(text));
            Assert.Empty(_game.Requests("modifyUser"));
            // The full list of steps is restored on the server.
            SetUser("{\"tutorial\": [" + string.Join(", ", steps.Select(t => "\"" + t + "\"")) + "]}");
        }
    }
}
