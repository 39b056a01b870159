// The host's part: the two scenes of the game as the engine's scene files would hold them, the boot scene
// with drataVio.App and the "Game" scene with the game's controllers, views, HUD, overlays and pages.
// Objects the scripts only read their references from are wired by Wiring.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using battle;
using battle.play;
using battle.start;
using drataVio;
using drataVio.map;
using drataVio.town;
using prefabs;
using scene;
using scene.audio;
using scene.ui;
using static example.Wiring;

namespace example
{
    /// <summary>
    /// Holds both scene builders and the helpers they share. The static window and fullscreen
    /// fields are set part-way through BuildGame, and most later helpers read them, so the order of
    /// calls in BuildGame matters.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Scene keys paired with their builders in Register. Program loads BOOT by this name, so
        /// the key passed to EngineHost.LoadScene and the registered key must stay identical.
        /// </summary>
        public const string BOOT = "Boot";
        public const string GAME = "Game";

        // Buildings of the town scene, named and tagged by building type.
        public static readonly string[] BUILDINGS = {
            "main", "windmill", "saloon", "bank", "barracks", "defense", "shootingrange", "telegraph",
            "cattle", "cattleProduction", "cattleDepot", "cattleTransport", "gold", "goldProduction", "goldDepot", "goldTransport",
            "fur", "furProduction", "furDepot", "furTransport", "wood", "woodProduction", "woodDepot", "woodTransport"
        };

        // Pages of the shared Window and of the Fullscreen overlay, by tag.
        public static readonly (string tag, Type type)[] WINDOW_PAGES = {
            ("barracks", typeof(Barracks)), ("chat", typeof(ChatPage)), ("buildingUpgrade", typeof(BuildingUpgradePage)),
            ("battleDefenseUnit", typeof(BattleDefenseUnitPage)), ("battleBooster", typeof(BattleBoosterPage)),
            ("battleStartUnit", typeof(BattleStartUnitPage)), ("happeningWarmup", typeof(HappeningWarmupPage)),
            ("happeningRanking", typeof(HappeningRankingPage)), ("groupWarRegistration", typeof(GroupWarRegistrationPage)),
            ("groupWarSectorDetails", typeof(GroupWarSectorDetailsPage)), ("outpostDetails", typeof(OutpostDetailsPage)),
            ("transportDetails", typeof(TransportDetailsPage)), ("sectorDetails", typeof(SectorDetailsPage)),
            ("visitDecoration", typeof(VisitDecorationPage)), ("visitors", typeof(VisitorsPage)),
            ("revengeDetails", typeof(RevengeDetailsPage)), ("pvpDetails", typeof(PvPDetailsPage)),
            ("ranks", typeof(RanksPage)), ("menu", typeof(MenuPage)), ("money", typeof(MoneyPage)),
            ("nextList", typeof(NextListPage)), ("settings", typeof(SettingsPage)),
            ("xmasEvent", typeof(XmasEventPage)), ("halloweenEvent", typeof(HalloweenEventPage)),
            ("halloweenBoss", typeof(HalloweenBossPage)), ("messages", typeof(MessagingPages)),
        };

        /// <summary>
        /// BuildGame and its helpers find these pages with OfType&lt;T&gt;().First() on
        /// fullscreen.pages; the same holds for WINDOW_PAGES and window.pages. Dropping an entry
        /// makes First() throw InvalidOperationException. Pages casts each type to its page base
        /// type, so every Type listed here must derive from FullscreenWindow.
        /// </summary>
        public static readonly (string tag, Type type)[] FULLSCREEN_PAGES = {
            ("news", typeof(NewsPageController)), ("nameOrLogin", typeof(NameOrLogin)), ("verifyEmail", typeof(VerifyEmail)),
            ("enterPin", typeof(EnterPin)), ("loginWithCredentials", typeof(LoginWithCredentials)),
            ("addCredentials", typeof(AddCredentialsPage)), ("quests", typeof(Quests)), ("training", typeof(Training)),
            ("group", typeof(GroupPagesController)), ("profile", typeof(prefabs.profile.ProfilePagesController)),
            ("outpost", typeof(OutpostsPageController)), ("challenge", typeof(Challenge)), ("shop", typeof(Shop)),
            ("paymentSpecial", typeof(PaymentSpecial)), ("battleReport", typeof(BattleReport)),
            ("groupWarResult", typeof(GroupWarResult)), ("sectorLiberation", typeof(SectorLiberation)),
        };

        /// <summary>
        /// Set by BuildGame at the Pages calls for the Window and the Fullscreen. Community,
        /// PlayerPages, Tabs, BattlePages, Outposts and GroupWars all read these two fields, so
        /// they may only run after both assignments. A second build of the game scene overwrites
        /// them.
        /// </summary>
        public static Window window;
        public static Fullscreen fullscreen;

        /// <summary>
        /// Must run before EngineHost.LoadScene, as Program does. It adjusts the Wiring predicates
        /// first, then registers both builders.
        /// </summary>
        public static void Register()
        {
            // Popups are prefabs the feedback queue instantiates; pages and popups wait hidden until shown.
            var isPrefab = IsPrefab;
            // The previous predicate is copied into a local first. Writing IsPrefab = f =>
            // IsPrefab(f) || ... would make the lambda call itself and recurse without end. With
            // the copy, AbstractFeedback fields count as prefabs in addition to whatever counted
            // before.
            IsPrefab = f => isPrefab(f) || typeof(AbstractFeedback).IsAssignableFrom(f.FieldType);
            // Unlike IsPrefab, this replaces the predicate outright. Subclasses of
            // AbstractFeedback, FullscreenWindow and Page match by IsAssignableFrom. Build and the
            // three battle controllers match by exact type only, so a subclass of Build would not
            // start hidden.
            StartsHidden = t => typeof(AbstractFeedback).IsAssignableFrom(t) || typeof(FullscreenWindow).IsAssignableFrom(t)
                || typeof(Page).IsAssignableFrom(t) || t == typeof(Build) || t == typeof(battle.play.BattlePlayController)
                || t == typeof(battle.start.BattleStartController) || t == typeof(battle.defense.BattleDefenseController);
            // Pairs each scene name with the method that creates that scene's objects.
            EngineHost.RegisterScene(BOOT, BuildBoot);
            EngineHost.RegisterScene(GAME, BuildGame);
        }

        // The game is up: the game scene started and the loading screen is gone.
        public static bool TownShown() =>
            GameController.instance != null && GameController.instance.town.isActiveAndEnabled
            && !App.instance.sceneController.loadingScreen.gameObject.activeSelf;

        /// <summary>
        /// Builds the boot scene in this order: input, camera, UI root, then the App object and
        /// everything it references. Wire(app) comes last, after every App field is assigned.
        /// </summary>
        private static void BuildBoot()
        {
            // Passing a null parent here and below puts the object at the scene's top level rather
            // than under another object.
            Child(null, "EventSystem").AddComponent<EventSystem>();
            var cameraObject = Child(null, "BaseCamera");
            // The tag is what Unity's Camera.main looks for, and the Camera component is added to
            // this object a few lines below.
            cameraObject.tag = "MainCamera";
            var ui = Child(null, "BaseUI");

            var appObject = Child(null, "App");
            // App, SceneController and Request share one object. The UI pieces go under BaseUI.
            var app = appObject.AddComponent<App>();
            app.baseUI = ui;
            app.baseCamera = cameraObject.AddComponent<Camera>();
            app.sceneController = appObject.AddComponent<SceneController>();
            // TownShown tests this loading screen's activeSelf, so this is the object whose hiding
            // ends Program's wait.
            app.sceneController.loadingScreen = Add<LoadingScreen>(ui, "LoadingScreen");
            app.request = appObject.AddComponent<Request>();
            // Built by the Dialog helper below, which gives it the animator it hides through.
            app.dialog = Dialog(ui);
            app.feedback = Add<FeedbackController>(ui, "Feedback");
            // the popups' frame and the hall-of-fame popup's medals wait hidden until a popup shows them
            app.feedback.frame.SetActive(false);
            // This and the frame line read fields of the feedback controller right after Add. They
            // rely on Add having filled frame and userHofFeedback; a null there throws here.
            var hof = app.feedback.userHofFeedback;
            // All four medal objects (first, second, third, topten) start inactive.
            foreach (var medal in new[] { hof.first, hof.second, hof.third, hof.topten }) medal.SetActive(false);
            // The trailing false is passed for objects meant to start inactive, here and in the
            // next two lines. lowMemoryWarning is a bare GameObject, not a component.
            app.updateWarning = Add<UpdateWarning>(ui, "UpdateWarning", false);
            app.userBlocked = Add<UserBlocked>(ui, "UserBlocked", false);
            app.lowMemoryWarning = Child(ui, "LowMemoryWarning", false);
            // Both connection indicators are switched off right after creation.
            var network = Add<NetworkStatus>(ui, "NetworkStatus");
            network.slowConnection.SetActive(false);
            network.noConnection.SetActive(false);
            Wire(app);
        }

        // The dialog hides itself when its fade-out animation ends (an animation event).
        private static Dialog Dialog(GameObject ui)
        {
            // The dialog object is created with false and stays inactive until the game shows it.
            var go = Child(ui, "Dialog", false);
            var bg = go.AddComponent<Animator>();
            // The clip name and the event time match the clip's 0.3 s length, so MaybeHide fires
            // as the fade-out ends.
            var fadeOut = new AnimationClip { name = "DialogFadeOut", length = 0.3f };
            fadeOut.AddEvent(new AnimationEvent { functionName = "MaybeHide", time = 0.3f });
            // The controller holds only this one clip, so DialogFadeOut is the only clip the
            // dialog's animator can play.
            bg.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { fadeOut } };
            var dialog = go.AddComponent<Dialog>();
            // bgAnimator is assigned before Wire(dialog) so wiring sees the animator already set.
            dialog.bgAnimator = bg;
            Wire(dialog);
            return dialog;
        }

        /// <summary>
        /// Builds the game scene under one root created with false. Shared components come first;
        /// the Window and the Fullscreen come before anything that reads window or fullscreen;
        /// views come before Battles, which walks game.views; Wire(game) and Wire(ui) come after
        /// their fields are filled.
        /// </summary>
        private static void BuildGame()
        {
            var root = Child(null, "Game", false);
            var game = Share(root.AddComponent<GameController>());
            // Art fills every Sprite[] field of the holder and wires it before the rest of the
            // scene is built.
            Art(Share(root.AddComponent<ResourceHolder>()));
            Share(Sound(root));

            var uiObject = Child(root, "UI");
            var ui = Share(uiObject.AddComponent<UiController>());
            // The Window and the Fullscreen with their pages first, so the content and the overlay point at them.
            var content = Child(uiObject, "Content");
            // Window and Fullscreen keep their pages in different fields, so Pages takes a setter
            // delegate to store the array on each owner.
            window = Share(Pages<Window, Page>(content, "Window", WINDOW_PAGES, (w, p) => w.pages = p));
            ui._content = Share(content.AddComponent<ContentController>());
            var overlay = Child(uiObject, "Overlay");
            fullscreen = Share(Pages<Fullscreen, FullscreenWindow>(overlay, "Fullscreen", FULLSCREEN_PAGES, (f, p) => f.pages = p));
            ui._overlay = Share(overlay.AddComponent<OverlayController>());
            // These three lookups throw if BattleReport, GroupWarResult or SectorLiberation is
            // missing from FULLSCREEN_PAGES.
            ui._overlay.battleReport = fullscreen.pages.OfType<BattleReport>().First();
            ui._overlay.groupWarResult = fullscreen.pages.OfType<GroupWarResult>().First();
            ui._overlay.sectorLiberation = fullscreen.pages.OfType<SectorLiberation>().First();
            // Content and overlay are wired only after their page references are assigned.
            Wire(ui._content);
            Wire(ui._overlay);
            // infoOverlay is assigned before Community, which reads its chatDisplay, and before
            // PlayerPages, which reads its questTracker.
            game.infoOverlay = Share(Add<InfoOverlay>(uiObject, "InfoOverlay"));
            Share(Add<scene.ui.ScreenFader>(uiObject, "ScreenFader", false));
            ui._headUpDisplay = Share(Add<HeadUpDisplayController>(uiObject, "HUD"));
            Community(game.infoOverlay);
            PlayerPages(game);

            var views = Child(root, "Views");
            // Town is built without the hidden flag while the other views are hidden. TownShown
            // requires town.isActiveAndEnabled.
            game.town = Share(Town(views));
            game.map = Share(Add<MapController>(views, "Map", false));
            game.npc = Share(Add<NpcTownController>(views, "Npc", false));
            game.challenge = Share(Add<ChallengeTownController>(views, "Challenge", false));
            game.groupWar = Share(Add<GroupWarTownController>(views, "GroupWar", false));
            game.transport = Share(Add<TransportTownController>(views, "Transport", false));
            game.outpost = Share(Add<OutpostTownController>(views, "Outpost", false));
            var halloween = Share(Add<HalloweenTownController>(views, "Halloween", false));
            // The Halloween view has no field of its own on the game controller. This array is the
            // only place it is held, and Battles finds it again with OfType.
            game.views = new AView[] { game.town, game.map, game.npc, game.challenge, game.groupWar, game.transport, game.outpost, halloween };
            Map(game.map);
            // Battles iterates game.views, so it must follow the array assignment above.
            Battles(game, root);
            BattlePages();
            Outposts();
            GroupWars();
            // Wired after town, map, views, battle and infoOverlay are all assigned.
            Wire(game);
            Wire(ui);
            MapToggle(ui._headUpDisplay);
            SettingsRows(window.pages.OfType<SettingsPage>().First());
            Shop(fullscreen.pages.OfType<Shop>().First(), ui._headUpDisplay.main);
            Intro(game.intro, ui._headUpDisplay.main);
            // App.instance comes from the boot scene, so the boot scene must already be loaded
            // when this scene is built.
            SpecialEvents(game.intro.specialEvents, window.pages.OfType<HalloweenBossPage>().First(), App.instance.feedback.xmasRewardFeedback);
            TownParts(ui, game.town);
        }

        // The HUD's map button and, on the map's HUD, the town button that takes its place.
        private static void MapToggle(HeadUpDisplayController hud)
        {
            // The two buttons reference each other. ToggleMap sits on the main HUD; ToggleTown
            // starts hidden on the map's HUD.
            var toMap = Add<ToggleMapButton>(hud.main.gameObject, "ToggleMap");
            toMap.buttonAfterToggle = Add<ToggleMapButton>(hud.map, "ToggleTown", false);
            toMap.buttonAfterToggle.buttonAfterToggle = toMap;
        }

        // The settings page's rows: a toggle per setting, language, accounts, reset and delete; and its device list.
        private static void SettingsRows(SettingsPage page)
        {
            // Seven SettingsEntity rows, each object named after its setting and given the same
            // string as settingName, e.g. "music" gets settingName "music".
            foreach (var name in new[] { "music", "sound", "buildingLevel", "friendlist", "info", "chat_global", "questTracking" })
                Add<SettingsEntity>(page.gameObject, name).settingName = name;
            Add<PushSettingsEntity>(page.gameObject, "pushMessages").settingName = "pushMessages";
            // Added through the Type overload; each object is named after its type, e.g.
            // "FacebookSettingEntity".
            foreach (var type in new[] { typeof(FacebookSettingEntity), typeof(PlayAccountSettingEntity), typeof(WebAccountSettingEntity),
                typeof(ResetAccountSettingEntity), typeof(DeleteAccountSettingEntity) })
                Add(type, page.gameObject, type.Name);
            var languages = Add<LanguageSettingsEntity>(page.gameObject, "language").languageOptions;
            // Option value is the code's index and the sprite is looked up by the code. For
            // example "fr" becomes text "fr", value 2 and sprite "fr".
            languages.options = new[] { "en", "de", "fr", "es" }.Select((code, i) =>
                new ListBox.Option { text = code, value = i, sprite = (Sprite)Asset(typeof(Sprite), code) }).ToArray();
            // itemPrefab is assigned inside the build callback, so it is only set if
            // EngineHost.Prefab invokes the callback.
            EngineHost.Prefab("languageItem", p => {
                languages.itemPrefab = p.AddComponent<Button>();
                Child(p, "Text").AddComponent<Text>();
            });
            // The language dropdown's list starts inactive.
            languages.list.SetActive(false);
            var devices = page.deviceManager.deviceScroller;
            devices.prefab = Prefab<DeviceEntry>();
            // The cast requires the new child to have a RectTransform; a plain Transform would
            // throw InvalidCastException.
            devices.scrollRect.content = (RectTransform)Child(devices.scrollRect.gameObject, "Content").transform;
        }

        // The intro's cutscene, hidden until it plays: units that wait through their actions; and a HUD button
        // hidden during the intro.
        private static void Intro(IntroController intro, drataVio.scene.ui.MainHUD hud)
        {
            // The cutscene object starts inactive.
            intro.cutscene.SetActive(false);
            // Two units named "trooper" and "recon". Each unit's battleType equals its name, and
            // each gets a 0.5 s Wait on its actions object.
            intro.units.units = new[] { "trooper", "recon" }.Select(type => {
                var unit = Add<drataVio.cutscene.unit.Unit>(intro.cutscene, type);
                unit.battleType = type;
                unit.actions.gameObject.AddComponent<drataVio.cutscene.unit.Wait>().seconds = 0.5f;
                return unit;
            }).ToArray();
            // A ShopButton child of the HUD's bottom-right group carries DisableDuringIntro.
            Child(hud.bottomRight.gameObject, "ShopButton").AddComponent<DisableDuringIntro>();
        }

        // The town's event objects, tapped by tag and hidden until the user's events show them; the boss page's
        // image of each unit type; the Xmas reward popup's pictures, one per reward of the world ("<clazz>_<type>").
        private static void SpecialEvents(SpecialEventsController events, HalloweenBossPage boss, XmasRewardFeedback reward)
        {
            // Each of the three event objects is tagged for tapping and then deactivated.
            foreach (var (go, tag) in new[] { (events.xmas.eventObject, "xmasEvent"), (events.halloween.eventObject, "halloweenEvent"), (events.halloween.bossObject, "halloweenBoss") })
            {
                go.tag = tag;
                go.SetActive(false);
            }
            var con = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "con.json")));
            // Returns the property names of con[model] in file order. A model that is not a JSON
            // object fails at the cast, and a missing model gives null and a
            // NullReferenceException at Properties.
            string[] Keys(string model) => ((Newtonsoft.Json.Linq.JObject)con[model]).Properties().Select(p => p.Name).ToArray();
            // One UnitImage per key of "units", with the object name and type both set to the key.
            boss.unitImages = Keys("units").Select(type => { var image = Add<UnitImage>(boss.gameObject, type); image.type = type; return image; }).ToArray();
            // Sprite names are prefix_key, taken in order: all boosterItems keys, then
            // durationItems, then avatarItems. A boosterItems key "x" gives "booster_x".
            reward.sprites = new[] { ("booster", "boosterItems"), ("duration", "durationItems"), ("avatar", "avatarItems") }
                .SelectMany(r => Keys(r.Item2).Select(n => (Sprite)Asset(typeof(Sprite), r.Item1 + "_" + n))).ToArray();
        }

        // Group, messages, chat and news: the lists' entry prefabs and content, the member ranks, the messages window's
        // tabs, the overlay's chat bubbles, the news' wanted players and image width.
        private static void Community(InfoOverlay overlay)
        {
            var group = fullscreen.pages.OfType<GroupPagesController>().First();
            // The search result starts inactive.
            group.searchPage.result.gameObject.SetActive(false);
            List(group.searchPage.groupListScroller, Prefab<GroupListEntry>());
            // Both achievement prefabs of the group pages get an Image.
            foreach (var acv in new[] { group.myGroupPage.acvPrefab, group.searchPage.result.acvPrefab }) acv.gameObject.AddComponent<Image>();
            var member = group.myGroupPage.memberEditor;
            // AddRange keeps any toggles already in the list and appends rank1, rank2 and rank3
            // with rank values 1 to 3.
            member.rankToggles.AddRange(Enumerable.Range(1, 3).Select(rank => {
                var toggle = Add<RankToggle>(member.gameObject, "rank" + rank);
                toggle.rank = rank;
                return toggle;
            }));
            var news = fullscreen.pages.OfType<NewsPageController>().First();
            // Three hall-of-fame entries named hof0 to hof2.
            news.hofEntries = Enumerable.Range(0, 3).Select(i => Add<NewsHofEntry>(news.gameObject, "hof" + i)).ToArray();
            // Gives news images a width of 600 and a height delta of 0.
            news.imagePrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 0);
            // The chat display holds three message slots named message0 to message2.
            overlay.chatDisplay.messages = Enumerable.Range(0, 3).Select(i => Add<InfoOverlayChatMessage>(overlay.chatDisplay.gameObject, "message" + i)).ToArray();

            var messages = window.pages.OfType<MessagingPages>().First();
            // DestroyImmediate removes the existing prefab object at once rather than at the end
            // of the frame, before an empty "tabs" prefab takes its place.
            UnityEngine.Object.DestroyImmediate(messages.tabContainerPrefab);
            messages.tabContainerPrefab = EngineHost.Prefab("tabs", go => { });
            // One tab button prefab is shared by all three messaging pages.
            var tab = EngineHost.Prefab("tab", go => { go.AddComponent<Button>(); Wire(go.AddComponent<TabButton>()); });
            foreach (var type in new[] { "user", "group", "compose" })
            {
                var go = Child(messages.gameObject, type, false);
                // Tags come out as "messages.user", "messages.group" and "messages.compose".
                go.tag = "messages." + type;
                // Only "compose" gets ComposeMessagePage; "user" and "group" get ViewThreadsPage.
                // Both derive from TabPage, which is why the ternary casts to it.
                var page = type == "compose" ? (TabPage)go.AddComponent<ComposeMessagePage>() : go.AddComponent<ViewThreadsPage>();
                page.tabPrefab = tab;
                Wire(page);
                if (page is ComposeMessagePage compose) {
                    compose.participantPrefab.gameObject.AddComponent<Button>();
                    compose.participantPrefab.gameObject.AddComponent<Image>();
                }
                // The pattern both filters and binds. Compose pages skip the rest of the loop, so
                // only the user and group pages get a type and a thread list.
                if (!(page is ViewThreadsPage threads)) continue;
                // type is "user" or "group", the same string used in the page's tag.
                threads.type = type;
                var post = threads.threadDisplay.otherPostPrefab;
                post.threadPost = post.gameObject.AddComponent<VerticalLayoutGroup>();
                post.messageContainer = Child(post.gameObject, "messageContainer").AddComponent<HorizontalLayoutGroup>();
                // Each threads page builds its own ThreadItem prefab, bound to that page's
                // threadDisplay. The lambda captures threads from the current iteration, since a
                // foreach variable is fresh on each pass.
                List(threads.threadScroller, EngineHost.Prefab("ThreadItem", p => {
                    var item = p.AddComponent<ThreadItem>();
                    item.threadDisplay = threads.threadDisplay;
                    Wire(item);
                }).GetComponent<ThreadItem>());
            }
        }

        // Rankings, quests, profile and friends: tab pages, list rows and the slots their pages fill.
        private static void PlayerPages(GameController game)
        {
            // One tab button prefab is shared by the rankings and friends collections.
            var button = EngineHost.Prefab("TabButton", go => { go.AddComponent<Button>(); Wire(go.AddComponent<TabButton>()); });
            // Tabs sets rankingType from the part of each tag after the dot, e.g.
            // "rankings.challenge" gives "challenge". The loop below tests exactly that value.
            Tabs("rankings", button, ("rankings.battle", typeof(RankingPage)), ("rankings.town", typeof(RankingPage)),
                ("rankings.group", typeof(RankingPage)), ("rankings.challenge", typeof(RankingPage)),
                ("rankings.hof", typeof(HofPage)), ("rankings.groupHof", typeof(HofPage)));
            Tabs("friends", button, ("friends.list", typeof(FriendlistPage)), ("friends.search", typeof(PlayerSearchPage)));
            // Passing true includes inactive objects. These pages start hidden, so without it the
            // loop would find none.
            foreach (var page in window.GetComponentsInChildren<RankingPage>(true)) {
                var challenge = page.rankingType == "challenge";
                List(page.rankingScroller, challenge ? Row<RankingPveEntry>() : Row<RankingEntry>());
                // _myRank gets the same entry type as the list rows: RankingPveEntry for the
                // challenge ranking, RankingEntry for the others.
                page._myRank = (ARankingEntry)Add(challenge ? typeof(RankingPveEntry) : typeof(RankingEntry), page.gameObject, "_myRank");
            }
            foreach (var page in window.GetComponentsInChildren<HofPage>(true)) {
                List(page.rankingScroller, Row<RankingEntry>());
                // Three leader slots, HofLeader1 to HofLeader3.
                page.leaders = Slots<HofLeader>(page.gameObject, 3);
                page.ddlMonth.list.SetActive(false);
                // Month dropdown rows are buttons with a Text child named "label".
                page.ddlMonth.itemPrefab = Row<Button>(b => Add<Text>(b.gameObject, "label"));
            }
            var happening = window.pages.OfType<HappeningRankingPage>().First();
            List(happening.rankingScroller, Row<RankingEntry>());
            happening.leaders = Slots<HofLeader>(happening.gameObject, 3);
            // Gives position sprites to every ranking entry already placed under the Window,
            // inactive ones included.
            foreach (var entry in window.GetComponentsInChildren<ARankingEntry>(true)) Ranked(entry);
            // Each quest row has two objective slots and a reward popup that starts inactive.
            List(fullscreen.pages.OfType<Quests>().First().questScroller, Row<QuestEntry>(e => {
                e.objectives = Slots<QuestObjective>(e.gameObject, 2);
                e.rewardPopup = Add<QuestRewardPopup>(e.gameObject, "rewardPopup", false);
            }));
            var tracker = game.infoOverlay.questTracker;
            tracker.objectives = Slots<QuestTrackerObjective>(tracker.gameObject, 2);
            var profile = fullscreen.pages.OfType<prefabs.profile.ProfilePagesController>().First();
            List(profile.achievements.acvScroller, Row<prefabs.profile.AchievementRowEntity>(r => {
                // Each achievement row holds a left and a right entity, each with a CanvasGroup
                // added.
                r.left = With(Add<prefabs.profile.AchievementEntity>(r.gameObject, "left"), typeof(CanvasGroup));
                r.right = With(Add<prefabs.profile.AchievementEntity>(r.gameObject, "right"), typeof(CanvasGroup));
            }));
            profile.profile.acvPrefab = Row<prefabs.profile.ProfileAchievement>(a => With(a, typeof(Image)));
            profile.medals.medalPrefab = Row<prefabs.profile.Medal>(m => With(m, typeof(CanvasGroup)));
            // A friend-list row gets exactly FriendlistScroller.ROW_SIZE item slots, so the row
            // and the scroller agree on how many friends one row holds.
            List(window.GetComponentInChildren<FriendlistPage>(true).friendlistScroller,
                Row<FriendlistRowEntity>(r => r.friendlistItems = Slots<FriendlistItem>(r.gameObject, FriendlistScroller.ROW_SIZE)));
            List(window.GetComponentInChildren<PlayerSearchPage>(true).playerSearchScroller, Row<PlayerSearchResultEntry>());
        }

        // A page's list: its row prefab and the scroll content the rows go under.
        private static void List<T>(InfiniteScroller<T> list, InfiniteScroller<T>.Entry row)
        {
            // The scroll content is a child named "content" created under the scroll rect.
            list.prefab = row;
            list.scrollRect.content = (RectTransform)Child(list.scrollRect.gameObject, "content").transform;
        }

        /// <summary>
        /// Returns the prefab's component. row is only assigned inside the callback, so the result
        /// is null unless EngineHost.Prefab runs the callback before it returns.
        /// </summary>
        private static T Row<T>(Action<T> set = null) where T : Component
        {
            T row = null;
            // set runs before Ranked and Wire, so fields a caller fills in are already present
            // when the row is wired.
            EngineHost.Prefab(typeof(T).Name, go => { row = go.AddComponent<T>(); set?.Invoke(row); Wire(Ranked(row)); });
            return row;
        }

        // A component that needs another one on its object.
        private static T With<T>(T component, Type other) where T : Component
        {
            // Adds the other component to the same object and returns the first one, so the call
            // can be nested inside an assignment.
            component.gameObject.AddComponent(other);
            return component;
        }

        /// <summary>
        /// Names are 1-based. Slots&lt;HofLeader&gt;(page, 3) creates HofLeader1, HofLeader2 and
        /// HofLeader3.
        /// </summary>
        private static T[] Slots<T>(GameObject parent, int count) where T : Component =>
            Enumerable.Range(1, count).Select(i => Add<T>(parent, typeof(T).Name + i)).ToArray();

        // A ranking row's sprites for places 1, 2, 3 and the rest.
        private static T Ranked<T>(T entry) where T : Component
        {
            // GetField finds only a public field. Entry types without _positionSprites get
            // nothing; others get sprites position1 to position4.
            var field = entry.GetType().GetField("_positionSprites");
            field?.SetValue(entry, Enumerable.Range(1, 4).Select(i => (Sprite)Asset(typeof(Sprite), "position" + i)).ToArray());
            return entry;
        }

        // A Window page made of tab pages: each tab page hidden under its own tag, its rankingType the tag's last part.
        private static void Tabs(string tag, GameObject button, params (string tag, Type type)[] tabs)
        {
            // The collection object starts inactive and carries the same tag as its name.
            var collection = Child(window.gameObject, tag, false).AddComponent<PageCollection>();
            collection.tag = tag;
            collection.tabContainerPrefab = EngineHost.Prefab(tag + "Tabs", go => { });
            foreach (var t in tabs) {
                var page = (TabPage)Child(collection.gameObject, t.tag, false).AddComponent(t.type);
                page.tag = t.tag;
                page.tabPrefab = button;
                // With ?. the argument is evaluated only when the page type has a public
                // rankingType field, so the split runs only for such pages. "rankings.hof" yields
                // "hof".
                page.GetType().GetField("rankingType")?.SetValue(page, t.tag.Split('.')[1]);
                Wire(page);
            }
            Wire(collection);
            // Append makes a new array that replaces window.pages, so later OfType lookups on
            // window.pages find the collection.
            window.pages = window.pages.Append(collection).ToArray();
        }

        // What the town's jobs need from the scene: button images, the build overlay's pages, barracks rows, training
        // units, decorations and the defense set-up.
        private static void TownParts(UiController ui, TownController town)
        {
            var menu = ui._headUpDisplay.buildingMenu;
            // Info button's Image also becomes its target graphic.
            menu._btnInfo.targetGraphic = menu._btnInfo.gameObject.AddComponent<Image>();
            Add<TransferWaresAni>(ui._headUpDisplay.gameObject).gameObject.AddComponent<CanvasGroup>();
            // the rank bars fill a percentage
            Add<RankBar>(ui._headUpDisplay.main.gameObject).slider.maxValue = 100;
            window.pages.OfType<RanksPage>().First().progress.maxValue = 100;

            var nextList = window.pages.OfType<NextListPage>().First();
            // The next-list item prefab gets two icons, "building" and "units", in that order.
            nextList.itemPrefab._nextListIcons = new[] { "building", "units" }.Select(n => (Sprite)Asset(typeof(Sprite), n)).ToArray();
            nextList.itemContainer = Add<GridLayoutGroup>(nextList.gameObject, "itemContainer");

            var build = ui._overlay.build;
            build.tabs = new[] { "buildings", "decorations" }.Select(t => { var b = Add<Button>(build.gameObject, t); b.tag = t; return b; }).ToArray();
            var items = Add<BuildPageItems>(build.gameObject, "buildings");
            // One BuildItem per entry of BUILDINGS, 24 in all, in the same order.
            items.buildItems = BUILDINGS.Select(b => Add<BuildItem>(items.gameObject, b)).ToArray();
            build.pages = new[] { items.gameObject, Add<DecorationPage>(build.gameObject, "decorations", false).gameObject };
            // Each page is tagged with its object name, so the buildings page gets "buildings" and
            // the decorations page gets "decorations".
            foreach (var page in build.pages) page.tag = page.name;

            var barracks = window.pages.OfType<Barracks>().First().gameObject;
            Add<BarracksRecruit>(barracks, "battle");
            // Only the defense recruit section sets unitClass; the "battle" one keeps its default
            // value.
            Add<BarracksRecruit>(barracks, "defense").unitClass = "defense";

            var battleUnits = new[] { "trooper", "engineer", "support", "assault", "recon", "specops" };
            var training = fullscreen.pages.OfType<Training>().First();
            // Six training units in the order of battleUnits. Each is given its type and the
            // training page as parent before wiring.
            training.skillManager.navigation = battleUnits.Select(t => {
                var unit = Child(training.skillManager.gameObject, t).AddComponent<TrainingUnit>();
                unit.type = t;
                unit.parent = training;
                Wire(unit);
                return unit;
            }).ToArray();

            // The two decorations carry ids 1 and 2, and both are listed in townDecorations.
            var trough = Add<DecorationController>(town.gameObject, "trough");
            trough.decorationID = 1;
            var tradingPost = Add<VisitableDecorationController>(town.gameObject, "tradingPost");
            tradingPost.decorationID = 2;
            var visitIcon = tradingPost.visitIcon.AddComponent<VisitIcon>();
            visitIcon.decorationController = tradingPost;
            Wire(visitIcon);
            town.townDecorations = new DecorationController[] { trough, tradingPost };
            var visitors = window.pages.OfType<VisitorsPage>().First().scroller;
            visitors.prefab = Prefab<VisitorEntry>();
            visitors.scrollRect.content = (RectTransform)Child(visitors.scrollRect.gameObject, "content").transform;
            // collected wares icons shrink away
            foreach (var b in town.buildingList.OfType<WareBuildingController>()) b.waresIcon.disappearCurve = Shrink();
            tradingPost.waresIcon.disappearCurve = Shrink();

            var defense = town.battleController.battleDefense;
            defense.battleController = town.battleController;
            // Six defense positions, position0 to position5.
            defense.positions = Enumerable.Range(0, 6).Select(i => Add<battle.defense.DefensePositionController>(defense.gameObject, "position" + i)).ToArray();
            var defenseUnits = new[] { "trooper2", "gunner", "support2", "assault2", "sniper", "response" };
            defense.booster.boosterButtons = new[] { "powerDefensive", "healthDefensive" }.Select(t => Add<BoosterButtonController>(defense.booster.gameObject, t)).ToArray();
            var boosterPage = window.pages.OfType<BattleBoosterPage>().First();
            // The booster amount slider runs from 1 to 10.
            boosterPage.slider.minValue = 1;
            boosterPage.slider.maxValue = 10;
            var unitPage = window.pages.OfType<BattleDefenseUnitPage>().First();
            unitPage.buttons = defenseUnits.Select(t => Add<UnitSelector>(unitPage.gameObject, t)).ToArray();
            // Damage matrix icons cover the six battle unit types, not the defense types used for
            // the selectors above.
            unitPage.damageMatrix.icons = battleUnits.Select(t => {
                var icon = Add<DamageMatrixIcon>(unitPage.damageMatrix.gameObject, t);
                icon.unitType = t;
                return icon;
            }).ToArray();
        }

        /// <summary>
        /// The curve goes from 1 at time 0 to 0 at time 1. A new instance is built on each call, so
        /// no two icons share one curve object.
        /// </summary>
        private static AnimationCurve Shrink() => new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

        // The game's art: a blank sprite under each name the game looks up: the numbered ones, and the names of
        // the world the server stand-in serves (stubs/server/data/con.json) where the game walks a whole set.
        private static void Art(ResourceHolder holder)
        {
            // Art builds the names that each sprite set is filled with, then fills each Sprite[]
            // field by the rule that field's Named companion decides.
            var con = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "con.json")));
            string[] Keys(string model) => ((Newtonsoft.Json.Linq.JObject)con[model]).Properties().Select(p => p.Name).ToArray();
            var buildings = Keys("buildings");
            // Collects each building's "resource" value, skipping empty or missing ones and
            // removing duplicates. Buildings A and B that both name "gold" give ["gold"].
            var resources = con["buildings"].Children<Newtonsoft.Json.Linq.JProperty>().Select(b => (string)b.Value["resource"])
                .Where(r => !string.IsNullOrEmpty(r)).Distinct().ToArray();
            // With those two buildings, "resources" becomes A, B, gold, goldDepot, and
            // "rewardImages" becomes gold, coin, exp.
            var sets = new System.Collections.Generic.Dictionary<string, string[]> {
                { "buildings", buildings }, { "buildingIcons", buildings },
                { "resources", buildings.Concat(resources).Concat(resources.Select(r => r + "Depot")).Distinct().ToArray() },
                { "units", Keys("units") }, { "unitIconsGreen", Keys("units") }, { "unitIconsRed", Keys("units") },
                { "unitIcons", new[] { "trooper", "engineer", "support", "assault", "recon", "specops" } },
                { "boosterIcons", Keys("boosterItems") }, { "premiumIcons", Keys("premiumItems") },
                { "durationIcons", Keys("durationItems") }, { "skinImages", Keys("skinItems") }, { "skinIcons", Keys("skinItems") },
                { "groupMemberStatus", new[] { "online", "offline", "applicant" } }, { "paymentBgCoins", new[] { "1", "2", "3" } },
                { "questRewards", con["quests"].Children<Newtonsoft.Json.Linq.JProperty>().Select(q => (string)q.Value["reward"]["type"]).Distinct().ToArray() },
                { "rewardImages", resources.Concat(new[] { "coin", "exp" }).ToArray() },
            };
            // Numbered sets get the names "0" to "199".
            var numbers = Enumerable.Range(0, 200).Select(i => i.ToString()).ToArray();
            // Covers every public Sprite[] field of ResourceHolder.
            foreach (var field in typeof(ResourceHolder).GetFields().Where(f => f.FieldType == typeof(Sprite[])))
            {
                // Every such field needs a public companion field named field name + "Named" whose
                // type is generic. If the companion is missing, GetField returns null and this
                // line throws. An int first type argument marks the set as numbered.
                var byNumber = typeof(ResourceHolder).GetField(field.Name + "Named").FieldType.GetGenericArguments()[0] == typeof(int);
                // Named fields not listed in sets get an empty array.
                var set = byNumber ? numbers : sets.TryGetValue(field.Name, out var named) ? named : new string[0];
                field.SetValue(holder, set.Select(n => (Sprite)Asset(typeof(Sprite), n)).ToArray());
            }
            Wire(holder);
        }

        // An audio source for each sound, ambience and music the game names.
        private static SoundController Sound(GameObject root)
        {
            var sound = Add<SoundController>(root, "Sound");
            // For each public static field of type T declared on T, reads that instance's public
            // "name" field and creates a child with an AudioSource under that name. A static field
            // whose name value is "x" yields a child "x".
            AudioSource[] Sources<T>() => typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(f => f.FieldType == typeof(T)).Select(f => (string)typeof(T).GetField("name").GetValue(f.GetValue(null)))
                .Select(n => Child(sound.gameObject, n).AddComponent<AudioSource>()).ToArray();
            sound.soundSources = Sources<scene.audio.Sound>();
            sound.ambientSources = Sources<AmbientSound>();
            sound.musicSources = Sources<MusicTrack>();
            return sound;
        }

        private static TownController Town(GameObject views)
        {
            // Town is created without the hidden flag; the other views are hidden.
            var go = Child(views, "Town");
            var town = go.AddComponent<TownController>();
            // Each building is tagged by type, and its wares icon gets the same type. All of them
            // are WareBuildingController instances stored as BuildingController.
            town.buildingList = BUILDINGS.Select(type => {
                var building = Add<WareBuildingController>(go, type);
                building.tag = type;
                building.waresIcon.buildingType = type;
                return (BuildingController)building;
            }).ToArray();
            Wire(town);
            return town;
        }

        // The map of the server's world (stubs/server/data): region 2, the user's iteration, with the six sectors of map.json,
        // region 3 ahead, outposts 1 (unlocked) and 4 (locked), the group war region's sectors, a transport icon for each
        // ware type and a path with its display for each outpost (named by outpost id).
        private static void Map(MapController map)
        {
            // Sectors start inactive and are named sector0, sector1 and so on under their region.
            Sector[] Sectors(Component region, int count) => Enumerable.Range(0, count).Select(i => Add<Sector>(region.gameObject, "sector" + i, false)).ToArray();
            RegionController Region<T>(int id, int sectors) where T : RegionController
            {
                var region = Add<T>(map.gameObject, "region" + id);
                region.regionID = id;
                region.sectors = Sectors(region, sectors);
                return region;
            }
            // Regions 1 and 4 are outpost regions with no sectors; regions 2 and 3 have six
            // sectors each.
            map.regions = new[] { Region<OutpostRegionController>(1, 0), Region<RegionController>(2, 6), Region<RegionController>(3, 6), Region<OutpostRegionController>(4, 0) };
            // The group war region gets ten sectors.
            map.groupWarRegion.sectors = Sectors(map.groupWarRegion, 10);
            // One transport icon per ware type, with the object name equal to the type.
            map.transportIcons = new[] { "cattle", "gold", "fur", "wood" }.Select(type => {
                var icon = Add<TransportIcon>(map.transportContainer, type);
                icon.type = type;
                return icon;
            }).ToArray();
            // Paths and path displays both follow this id order, so index 0 of each belongs to
            // outpost "1".
            var outposts = new[] { "1", "2", "3", "4" };
            map.transportPaths = outposts.Select(id => {
                var path = Add<vTween>(map.gameObject, id);
                path.nodes = new[] { Child(path.gameObject, "from").transform, Child(path.gameObject, "to").transform };
                // Only the "to" node is moved, to (10, 0, 10), so each path has a length.
                path.nodes[1].position = new Vector3(10, 0, 10);
                return path;
            }).ToArray();
            map.transportPathDisplay = outposts.Select(id => Child(map.transportContainer, id)).ToArray();
        }

        // The views' cameras (the main camera while their view is shown), their battle grounds and the battle controller
        // that knows them all.
        private static void Battles(GameController game, GameObject root)
        {
            // Each view's camera carries the MainCamera tag and a wired CameraShaker.
            foreach (var camera in game.views.Select(v => v.GetCamera()))
            {
                camera.camera.tag = "MainCamera";
                Wire(camera.camera.gameObject.AddComponent<CameraShaker>());
            }
            // The unit prefab's animator holds a single 0.5 s "Shoot" clip.
            var unit = EngineHost.Prefab("unit", go => {
                var controller = go.AddComponent<UnitController>();
                controller.navMeshAgent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
                controller.animator = go.AddComponent<Animator>();
                controller.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Shoot", length = 0.5f } } };
                Wire(controller);
            });
            var damage = EngineHost.Prefab("damage", go => {
                go.AddComponent<CanvasGroup>();
                Wire(go.AddComponent<UnitUiDamage>());
            });
            // game.battle is set here, before BuildGame wires the game controller.
            var battles = game.battle = Child(root, "Battle").AddComponent<BattleController>();
            // Each assignment inside the tuple both stores the view's battle controller on
            // BattleController and yields it for the pair. The Halloween ground is paired with its
            // view but not stored on BattleController.
            var grounds = new (AView, ABattleController)[] {
                (game.town, battles.townBattle = game.town.battleController), (game.npc, battles.npcBattle = game.npc.battleController),
                (game.challenge, battles.challengeBattle = game.challenge.battleController), (game.groupWar, battles.groupWarBattle = game.groupWar.battleController),
                (game.transport, battles.transportBattle = game.transport.battleController), (game.outpost, battles.outpostBattle = game.outpost.battleController),
                (game.views.OfType<HalloweenTownController>().First(), game.views.OfType<HalloweenTownController>().First().battleController),
            };
            foreach (var (view, ground) in grounds) Battle(view, ground, unit, damage);
        }

        // A view's battle ground: spawn points, the unit prefab for each of con's battle and defense units, start and play
        // positions matching con's battlePositions / defensePositions (three stages each in the play), a button for each
        // booster item, the damage label of the units' displays, the booster icons of the name plates.
        private static void Battle(AView view, ABattleController ground, GameObject unit, GameObject damage)
        {
            // Number of entries in con's battlePositions. It sizes the prefab arrays and every row
            // of positions.
            var count = CON["battlePositions"].Count();
            ground.view = view;
            ground.battleSpawnPoint.transform.position = new Vector3(0, 0, -10);
            ground.defenseSpawnPoint.transform.position = new Vector3(0, 0, 20);
            // The chained assignment gives all three fields one shared array instance, with every
            // element the same unit prefab.
            ground.unitPrefabs = ground.unitDefenderPrefabs = ground.unitNpcPrefabs = Enumerable.Repeat(unit, count).ToArray();
            // Position i sits at x = 2i - 5. With a count of 5 that gives x = -5, -3, -1, 1, 3.
            T[] Positions<T>(Component parent, string name, float z) where T : PositionController => Enumerable.Range(0, count).Select(i => {
                var position = Add<T>(parent.gameObject, name + i);
                position.transform.position = new Vector3(2 * i - 5, 0, z);
                return position;
            }).ToArray();
            // true includes the inactive start controllers.
            foreach (var start in ground.GetComponentsInChildren<BattleStartController>(true))
            {
                start.battleController = ground;
                start.unitUiAttackerPrefab.damagePrefab = start.unitUiDefenderPrefab.damagePrefab = damage;
                start.positions = Positions<StartPositionController>(start, "position", 0);
                start.opponentPositions = Positions<PositionController>(start, "opponentPosition", 10);
                // One booster button per key of con's boosterItems.
                start.booster.boosterButtons = ((Newtonsoft.Json.Linq.JObject)CON["boosterItems"]).Properties()
                    .Select(b => Add<BoosterButtonController>(start.booster.gameObject, b.Name)).ToArray();
            }
            foreach (var play in ground.GetComponentsInChildren<BattlePlayController>(true))
            {
                play.battleController = ground;
                play.unitUiAttackerPrefab.damagePrefab = play.unitUiDefenderPrefab.damagePrefab = damage;
                foreach (var plate in new[] { play.ownNamePlate, play.opponentNamePlate })
                    for (var i = 0; i < 4; i++) Child(plate.boosterContainer.gameObject, "booster" + i).AddComponent<Image>();
                BattlePlayController.StagePositions[] Stages(string name, float z, float step)
                {
                    // Builds three rows of count positions at z, z + step and z + 2·step. Battle
                    // rows lie at 0, 2 and 4; defense rows at 10, 8 and 6.
                    var stages = Enumerable.Range(0, 3).Select(s => Positions<PositionController>(play, name + s + "_", z + step * s)).ToArray();
                    // Transposes the rows so each StagePositions holds position i of each of the
                    // three stages. Names follow name + stage + "_" + i, e.g. "position2_3".
                    return Enumerable.Range(0, count).Select(i => new BattlePlayController.StagePositions { stages = stages.Select(s => s[i]).ToArray() }).ToArray();
                }
                play.battlePositions = Stages("position", 0, 2);
                play.defensePositions = Stages("opponentPosition", 10, -2);
            }
        }

        // The battle pages' content: a unit image for each defense unit on the target pages, a selector for each battle
        // unit on the unit page, the battle reports' tabs (battles and revenges) with their list entries, the challenge's
        // rankings, units and level slider.
        private static void BattlePages()
        {
            // Unit keys from con whose "clazz" equals the given value, in file order.
            string[] Units(string clazz) => CON["units"].Children<Newtonsoft.Json.Linq.JProperty>().Where(u => (string)u.Value["clazz"] == clazz).Select(u => u.Name).ToArray();
            UnitImage[] Images(Component page) => Units("defense").Select(type => {
                var image = Add<UnitImage>(page.gameObject, type);
                image.type = type;
                return image;
            }).ToArray();
            T Page<T>() => window.pages.OfType<T>().First();
            var sector = Page<SectorDetailsPage>();
            sector.unitImages = Images(sector);
            var pvp = Page<PvPDetailsPage>();
            pvp.unitImages = Images(pvp);
            var revenge = Page<RevengeDetailsPage>();
            revenge.unitImages = Images(revenge);
            var outpost = Page<OutpostDetailsPage>();
            outpost.unitImages = Images(outpost);
            var transport = Page<TransportDetailsPage>();
            transport.unitImages = Images(transport);
            var groupWarSector = Page<GroupWarSectorDetailsPage>();
            groupWarSector.unitImages = Images(groupWarSector);
            var unitPage = Page<BattleStartUnitPage>();
            // The start unit page has one selector per battle-class unit.
            unitPage.buttons = Units("battle").Select(type => Add<UnitSelector>(unitPage.gameObject, type)).ToArray();
            // This collection and its first tab page both carry the tag "battleReports"; the
            // second tab is "battleReports.revenges".
            Tabs("battleReports", EngineHost.Prefab("BattleReportsTab", go => { go.AddComponent<Button>(); Wire(go.AddComponent<TabButton>()); }),
                ("battleReports", typeof(BattleReportsPage)), ("battleReports.revenges", typeof(RevengesPage)));
            var battles = window.GetComponentInChildren<BattleReportsPage>(true);
            // Twelve state sprites, state0 to state11.
            battles.stateSprites = Enumerable.Range(0, 12).Select(i => (Sprite)Asset(typeof(Sprite), "state" + i)).ToArray();
            var entry = Prefab<BattleEntry>();
            // The entry prefab's _page is set before List stores the prefab.
            entry._page = battles;
            List(battles.reportScroller, entry);
            List(window.GetComponentInChildren<RevengesPage>(true).revengeScroller, Prefab<RevengeEntry>());
            var challenge = fullscreen.pages.OfType<Challenge>().First();
            RankingChallengeEntry[] Ranking(string name) => Enumerable.Range(0, 3).Select(i => {
                var row = Add<RankingChallengeEntry>(challenge.gameObject, name + i);
                // Challenge rows use sprites position0 to position3.
                row.positionSprites = Enumerable.Range(0, 4).Select(n => (Sprite)Asset(typeof(Sprite), "position" + n)).ToArray();
                return row;
            }).ToArray();
            challenge.rankingTopThree = Ranking("top");
            challenge.rankingMyRange = Ranking("myRange");
            challenge.units = Units("defense").Select(type => Add<ChallengeUnit>(challenge.gameObject, type)).ToArray();
            // The listener ignores the slider value and only calls OnSliderChanged.
            challenge.levelSlider.onValueChanged.AddListener(v => challenge.OnSliderChanged());
            challenge.rankSlider.maxValue = 100;
        }

        // The outposts page: a navigation item for each ware type and the reports (tagged so), the ware icons of the sell
        // section, the transport list, the image of the transport button and the fill of the buildings' sliders.
        private static void Outposts()
        {
            var page = fullscreen.pages.OfType<OutpostsPageController>().First();
            var wares = new[] { "cattle", "gold", "fur", "wood" };
            // Five nav items: four wares plus "reports", each tagged with its name.
            page.navItems = wares.Concat(new[] { "reports" }).Select(type => {
                var item = Add<OutpostNavItem>(page.gameObject, type);
                item.tag = type;
                return item;
            }).ToArray();
            // Sell sprites follow the order of wares: cattle, gold, fur, wood.
            page.sell.resources = wares.Select(type => (Sprite)Asset(typeof(Sprite), type)).ToArray();
            List(page.reports.transportScroller, Prefab<TransportEntry>());
            page.transport.button.gameObject.AddComponent<Image>();
            foreach (var building in page.buildings.GetComponentsInChildren<OutpostBuilding>(true))
                building.additional.fillRect = (RectTransform)Child(building.additional.gameObject, "fill").AddComponent<Image>().transform;
        }

        // The group war pages: the registration text in its box, the sector's fading start button, the list of
        // the group's wars with the coloured result buttons of its entries.
        private static void GroupWars()
        {
            var registration = window.pages.OfType<GroupWarRegistrationPage>().First();
            // Passing false keeps regText's local position, rotation and scale when it moves under
            // the new "registration" child.
            registration.regText.transform.SetParent(Child(registration.gameObject, "registration").transform, false);
            window.pages.OfType<GroupWarSectorDetailsPage>().First().startBattle.gameObject.AddComponent<CanvasGroup>();
            var war = Prefab<GroupWarListEntry>();
            war.result.gameObject.AddComponent<Image>();
            // War list entries use the prefab whose result button just got an Image.
            List(fullscreen.pages.OfType<GroupPagesController>().First().myGroupPage.gwPage.listScroller, war);
        }

        /// <summary>
        /// Static field initializer, run when the Scenes type initializes. A missing or malformed
        /// con.json surfaces as a TypeInitializationException rather than the original IO or JSON
        /// exception.
        /// </summary>
        private static readonly Newtonsoft.Json.Linq.JObject CON = Newtonsoft.Json.Linq.JObject.Parse(
            System.IO.File.ReadAllText(System.IO.Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "con.json")));

        // The shop's tabs and their pages, matched by tag, each page with the row its items go in; the HUD's
        // button of the payment offer.
        private static void Shop(Shop shop, drataVio.scene.ui.MainHUD hud)
        {
            // Each tab and its page share a tag, e.g. "shop_coins". The page object is named after
            // the tag and its tab button after the tag plus "Tab".
            var pages = new[] { ("shop_coins", typeof(ShopPageCoins)), ("shop_items", typeof(ShopPagePremiumItems)),
                ("shop_durationItems", typeof(ShopPageDurationItems)), ("shop_skins", typeof(ShopPageSkins)) };
            shop.tabs = pages.Select(p => { var tab = Add<Button>(shop.gameObject, p.Item1 + "Tab"); tab.tag = p.Item1; return tab; }).ToArray();
            shop.pages = pages.Select(p => {
                var go = Child(shop.gameObject, p.Item1, false);
                go.tag = p.Item1;
                var page = go.AddComponent(p.Item2);
                // Each page type needs a public itemContainer field; otherwise GetField returns
                // null and SetValue throws.
                p.Item2.GetField("itemContainer").SetValue(page, Child(go, "itemContainer").AddComponent<GridLayoutGroup>());
                Wire(page);
                return go;
            }).ToArray();
            shop.detailView.button.image = shop.detailView.button.gameObject.AddComponent<Image>();
            // The payment offer toggle goes in the HUD's top-right group.
            Add<PaymentOfferToggler>(hud.topRight.gameObject, "PaymentOffer");
        }

        // A Window or the Fullscreen overlay with its pages, each inactive under its tag.
        private static TOwner Pages<TOwner, TPage>(GameObject parent, string name, (string tag, Type type)[] pages, Action<TOwner, TPage[]> set)
            where TOwner : Component where TPage : Component
        {
            // Adds the owner under parent. Each page is then added to the owner's object through
            // the Type overload, hidden and tagged. The cast to TPage throws if a listed type is
            // not a TPage.
            var owner = Add<TOwner>(parent, name);
            set(owner, pages.Select(p => {
                var page = (TPage)Add(p.type, owner.gameObject, p.tag, false);
                page.tag = p.tag;
                return page;
            }).ToArray());
            return owner;
        }
    }
}
