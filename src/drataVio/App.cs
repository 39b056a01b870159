/*
 * Bootstraps the game as a singleton. Awake wires promise error logging, culture, platform
 * services and model-change handlers, and loads localization and constants from file. Start then
 * runs the socket connection and the game scene load in parallel; once both resolve, it starts the
 * scene and hooks the analytics, server-event and feedback handlers. The class also owns the
 * shared PromiseTimer, which Update advances each frame, and an estimate of server time. Static
 * helpers pick the language and culture, open external pages or the store, and quit. Awake must
 * run before other code reads App.instance or its feedback controller.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.manager;
using prefabs;
using scene;
using RSG;
using UTNotifications;
using drataVio;
using GameAnalyticsSDK;

namespace drataVio
{
    public class App : MonoBehaviour
    {
        public static readonly string UNITY_ID = "YOUR_UNITY_PROJECT_ID";
        public static readonly string APP_VERSION = "1.0.0";
        public static readonly string IOS_STORE_ID = "YOUR_IOS_STORE_ID";

        public static App instance;

        /// <summary>
        /// Offset added to the device's UTC clock. It starts at zero, so ServerNow equals UtcNow
        /// until the offset is changed.
        /// </summary>
        public static TimeSpan serverTimeDelta = new TimeSpan(0);

        /// <summary>
        /// Example: with a delta of +2 seconds, a device UTC time of 12:00:00 gives 12:00:02.
        /// </summary>
        public static System.DateTime ServerNow
        {
            get
            {
                return DateTime.UtcNow.Add(serverTimeDelta);
            }
        }

        /// <summary>
        /// Shared timer for delayed promises. Its waits only advance while this component's Update
        /// runs, because Update feeds it Time.deltaTime.
        /// </summary>
        public static readonly PromiseTimer promiseTimer = new PromiseTimer();

        public Request request;
        public SceneController sceneController;
        public GameObject baseUI;
        public Camera baseCamera;
        public Dialog dialog;
        public FeedbackController feedback;

        public UpdateWarning updateWarning;
        public UserBlocked userBlocked;

        public GameObject lowMemoryWarning;

        public ReviewPopup reviewPopupPrefab;

        /// <summary>
        /// Last seen versions. They start at -1, so any version read from file counts as newer; the
        /// change handlers compare against them to decide whether to save.
        /// </summary>
        private int _prevI18nVersion = -1;
        private int _prevConVersion = -1;

        public DeviceIdentifier deviceIdentifier;

        public FacebookController facebook;

        /// <summary>
        /// Culture of the chosen language. It can differ from the thread culture, which
        /// SetupCulture(false) leaves at en-US.
        /// </summary>
        public static CultureInfo Culture
        {
            get { return _currentCulture; }
        }

        void Awake()
        {
            instance = this;
            RSG.Promise.UnhandledException += OnPromiseUnhandledException;
            Application.targetFrameRate = 60;
            Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Low;
            // The thread culture stays en-US here because paymentReady is false. Culture still
            // follows the stored or system language.
            SetupCulture(false);
            PlayPlatformHelper.Connect();
            facebook = new FacebookController();
            NextModelManager.Init();
            // The handlers are attached before the file contents are pushed in, so they run for
            // the updates below.
            ChangeEventSource<Constants>.Changed += OnConstantsChanged;
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
            AskForReviewEvent.On += OnAskForReviewEvent;
            Localization i18n = Localization.TryReadFromFile();
            Constants con = Constants.TryReadFromFile();
            // The file versions are recorded first, so the change handlers skip saving data just
            // read from disk: version > prev is false for it.
            _prevI18nVersion = i18n.version;
            _prevConVersion = con.version;
            ChangeEventSource<Localization>.MaybeUpdate(i18n);
            ChangeEventSource<Constants>.MaybeUpdate(con);
            // Each FireIfUpdated returns Models.Types flags. The flags are OR-ed so that one
            // MaybeFire call covers both sources.
            Models.Types oldModels = ChangeEventSource<Localization>.FireIfUpdated();
            oldModels |= ChangeEventSource<Constants>.FireIfUpdated();
            Models.MaybeFire(oldModels);
            deviceIdentifier = DeviceIdentifier.Get();
            Chat.Init();
            feedback.RegisterEvents();
        }

        void Start()
        {
            // Runs synchronously before the network and scene work starts, so the quality level is
            // already lowered when the scene begins loading.
            CheckDeviceForCompatibility();
            IPromise conPromise = SocketConnection.Init();
            IPromise scenePromise = sceneController.LoadGameScene();
            // The connection and the scene load run in parallel. Everything after waits until both
            // resolve, and is skipped if either one rejects.
            IPromise essentials = Promise.All(conPromise, scenePromise);
            essentials.Then(() =>
            {
                baseCamera.enabled = false;
                // Returned, so a failed start or a throwing step reaches the Done below.
                return sceneController.StartGameScene().Then(() =>
                {
                    sceneController.HideLoadingScreen();
                    HandlePush();
                    GameAnalytics.SetCustomId(Models.user.userID.ToString());
                    // These handlers are attached only after the scene has started. Coin,
                    // action-end and server-event notifications raised earlier are not forwarded.
                    FreeCoinEarnEvent.On += OnFreeCoinEarnEvent;
                    PaymentCoinEarnEvent.On += OnPaymentCoinEarnEvent;
                    AbstractAction.OnEndAction += ServerEventStore.Fire;
                    SocketConnection.OnEndServerEvent += ServerEventStore.Fire;
                    AbstractAction.OnEndAction += feedback.Show;
                    SocketConnection.OnEndServerEvent += feedback.Show;
                    // Called once directly right after hooking, and afterwards at the end of every
                    // action or server event.
                    ServerEventStore.Fire();

                    // Reaches the same controller as feedback.Show above, through the static
                    // facade.
                    Feedback.Show();
                    if (Models.user.numUnreadNews > 0)
                    {
                        Fullscreen.Show("news");
                    }
                    if (Models.user.numUnreadBattles > 0)
                    {
                        // The callback runs MarkBattlesRead when the message is acted on.
                        feedback.AddFeedbackMessage(Models.i18n.Get("feedback.battleReports.unread"), () => { new MarkBattlesRead().Run(); });
                    }
                });
            }).Done();
        }

        void Update()
        {
            // Timers advance by frame time, so promiseTimer waits pause while this component is
            // disabled.
            promiseTimer.Update(Time.deltaTime);
        }

        private void CheckDeviceForCompatibility()
        {
            // && binds tighter than ||. The branch runs for devices without ETC2 support that have
            // at most 1024 MB, or for any device with at most 512 MB. Example: 768 MB without ETC2
            // gets quality 0 but no warning; 512 MB gets both.
            if (!SystemInfo.SupportsTextureFormat(TextureFormat.ETC2_RGBA8) && SystemInfo.systemMemorySize <= 1024 || SystemInfo.systemMemorySize <= 512)
            {
                if (SystemInfo.systemMemorySize <= 512)
                {
                    lowMemoryWarning.SetActive(true);
                    // The warning hides itself after 5 seconds of promiseTimer time.
                    promiseTimer.WaitFor(5f).Then(() => lowMemoryWarning.SetActive(false));
                }
                QualitySettings.SetQualityLevel(0);
            }
        }

        private void HandlePush()
        {
            Manager.Instance.Initialize(false);
            // Every registration id the push manager reports is sent on through SetDevicePush,
            // together with its provider name.
            Manager.Instance.OnSendRegistrationId += delegate (string providerName, string registrationId)
            {
                new SetDevicePush(providerName, registrationId).Run();
            };
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Runs only on resume (pauseStatus false), and only once Awake has created the
            // controller.
            if (!pauseStatus && facebook != null)
            {
                facebook.OnResume();
            }
        }

        private void OnConstantsChanged()
        {
            // Saves only when the version rises, but always adopts the new version as the
            // baseline. Example: prev 3 and new 5 saves and sets 5; a later 4 does not save but
            // sets 4.
            if (Models.con.version > _prevConVersion)
                Models.con.SaveToFile();
            _prevConVersion = Models.con.version;
        }

        private void OnLocalizationChanged()
        {
            // Same rule as OnConstantsChanged, applied to localization.
            if (Models.i18n.version > _prevI18nVersion)
                Models.i18n.SaveToFile();
            _prevI18nVersion = Models.i18n.version;
        }

        private void OnPromiseUnhandledException(object sender, ExceptionEventArgs e)
        {
            // Cancelled promises are treated as normal and are not logged.
            if (e.Exception is PromiseCancelledException)
            {
                return;
            }
            Debug.LogException(e.Exception);
        }

        public void ShowBlockedScreen()
        {
            userBlocked.SetActive(true);
        }

        public void ShowUpdateScreen()
        {
            updateWarning.SetActive(true);
        }

        private void OnFreeCoinEarnEvent(FreeCoinEarnEvent e)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "coin", e.coin, "free", e.clazz);
        }

        private void OnPaymentCoinEarnEvent(PaymentCoinEarnEvent e)
        {
            // The paid amount is in cents, cast to int and reported as EUR. The coins are also
            // logged as a separate resource source tied to the product.
            GameAnalytics.NewBusinessEvent("EUR", (int)e.paidCent, "coinPackage", e.productID, "shop");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "coin", e.coin, "coinPackage", e.productID);
        }

        /// <summary>
        /// Stores the detected language, so later GetCulture calls reuse it instead of reading the
        /// system language again.
        /// </summary>
        static string SetLanguage()
        {
            string language = GetLanguage();
            DataStore.SetString("language", language);
            return language;
        }

        static string GetLanguage()
        {
            SystemLanguage systemLocale = Application.systemLanguage;
            // Only German, French and Spanish map to their own codes; every other system language
            // falls back to en.
            switch (systemLocale)
            {
                case SystemLanguage.German:
                    return "de";
                case SystemLanguage.French:
                    return "fr";
                case SystemLanguage.Spanish:
                    return "es";
                default:
                    return "en";
            }
        }

        public CultureInfo GetCulture()
        {
            // A stored language takes precedence over the device setting. An empty or missing
            // value triggers detection and storage, and any unknown code yields en-US.
            string language = DataStore.GetString("language");
            if (string.IsNullOrEmpty(language))
            {
                language = SetLanguage();
            }
            switch (language)
            {
                case "de":
                    return CultureInfo.CreateSpecificCulture("de-DE");
                case "fr":
                    return CultureInfo.CreateSpecificCulture("fr-FR");
                case "es":
                    return CultureInfo.CreateSpecificCulture("es-ES");
                default:
                    return CultureInfo.CreateSpecificCulture("en-US");
            }
        }

        public void SetupCulture(bool paymentReady)
        {
            // Culture always follows the language. paymentReady only decides whether the thread
            // culture follows it too or stays en-US.
            _currentCulture = GetCulture();
            if (paymentReady)
            {
                ChangeThreadCulture(_currentCulture);
            }
            else
            {
                ChangeThreadCulture(CultureInfo.CreateSpecificCulture("en-US"));
            }
        }

        private void ChangeThreadCulture(CultureInfo culture)
        {
            Thread currentThread = Thread.CurrentThread;
            // Switches both the formatting and the UI culture, for the calling thread only.
            currentThread.CurrentCulture = culture;
            currentThread.CurrentUICulture = culture;
        }

        public static void OpenExternalSite(string type)
        {
            // StringDictionary matches keys case-insensitively and returns null for an unknown
            // key, so an unlisted type opens nothing.
            string url = _externalLinks[type];
            if (url != null)
            {
                Application.OpenURL(url);
            }
        }

        public static void Quit()
        {
            Application.Quit();
        }

        public static void Reload()
        {
            Application.Quit();
        }

        public static void OpenStore()
        {
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        }

        private static readonly StringDictionary _externalLinks = new StringDictionary
        {
            {"facebook", "https://www.facebook.com/examplestudio/"},
            {"gamePage", "http://studio.example/bloody-west/"},
            {"help", "http://studio.example/help/bloody-west/"},
            {"twitter", "https://twitter.com/examplestudio"},
            {"youtube", "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID"},
            {"instagram", "https://www.instagram.com/examplestudio/"},
            {"support", "http://support.studio.example/?productID=215"},
        };

        private static CultureInfo _currentCulture;

        public void OnAskForReviewEvent(AskForReviewEvent e)
        {
            // Closes open windows and fullscreen views first, then adds a fresh popup instance
            // under baseUI.
            Window.HideSilently();
            Fullscreen.Hide();
            baseUI.transform.AddInstance(reviewPopupPrefab).SetActive(true);
        }
    }
}
