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
    public static class Scenes
    {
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
            ("halloweenBoss", typeof(HalloweenBossPage)), ("battleReports", typeof(BattleReportPages)),
        };

        public static readonly (string tag, Type type)[] FULLSCREEN_PAGES = {
            ("news", typeof(NewsPageController)), ("nameOrLogin", typeof(NameOrLogin)), ("verifyEmail", typeof(VerifyEmail)),
            ("enterPin", typeof(EnterPin)), ("loginWithCredentials", typeof(LoginWithCredentials)),
            ("addCredentials", typeof(AddCredentialsPage)), ("quests", typeof(Quests)), ("training", typeof(Training)),
            ("group", typeof(GroupPagesController)), ("profile", typeof(prefabs.profile.ProfilePagesController)),
            ("outpost", typeof(OutpostsPageController)), ("challenge", typeof(Challenge)), ("shop", typeof(Shop)),
            ("paymentSpecial", typeof(PaymentSpecial)), ("battleReport", typeof(BattleReport)),
            ("groupWarResult", typeof(GroupWarResult)), ("sectorLiberation", typeof(SectorLiberation)),
        };

        public static Window window;
        public static Fullscreen fullscreen;

        public static void Register()
        {
            // Popups are prefabs the feedback queue instantiates; pages and popups wait hidden until shown.
            var isPrefab = IsPrefab;
            IsPrefab = f => isPrefab(f) || typeof(AbstractFeedback).IsAssignableFrom(f.FieldType);
            StartsHidden = t => typeof(AbstractFeedback).IsAssignableFrom(t) || typeof(FullscreenWindow).IsAssignableFrom(t)
                || typeof(Page).IsAssignableFrom(t) || t == typeof(Build) || t == typeof(battle.play.BattlePlayController)
                || t == typeof(battle.start.BattleStartController) || t == typeof(battle.defense.BattleDefenseController);
            EngineHost.RegisterScene(BOOT, BuildBoot);
            EngineHost.RegisterScene(GAME, BuildGame);
        }

        // The game is up: the game scene started and the loading screen is gone.
        public static bool TownShown() =>
            GameController.instance != null && GameController.instance.town.isActiveAndEnabled
            && !App.instance.sceneController.loadingScreen.gameObject.activeSelf;

        private static void BuildBoot()
        {
            Child(null, "EventSystem").AddComponent<EventSystem>();
            var cameraObject = Child(null, "BaseCamera");
            cameraObject.tag = "MainCamera";
            var ui = Child(null, "BaseUI");

            var appObject = Child(null, "App");
            var app = appObject.AddComponent<App>();
            app.baseUI = ui;
            app.baseCamera = cameraObject.AddComponent<Camera>();
            app.sceneController = appObject.AddComponent<SceneController>();
            app.sceneController.loadingScreen = Add<LoadingScreen>(ui, "LoadingScreen");
            app.request = appObject.AddComponent<Request>();
            app.dialog = Dialog(ui);
            app.feedback = Add<FeedbackController>(ui, "Feedback");
            app.updateWarning = Add<UpdateWarning>(ui, "UpdateWarning", false);
            app.userBlocked = Add<UserBlocked>(ui, "UserBlocked", false);
            app.lowMemoryWarning = Child(ui, "LowMemoryWarning", false);
            Add<NetworkStatus>(ui, "NetworkStatus");
            Wire(app);
        }

        // The dialog hides itself when its fade-out animation ends (an animation event).
        private static Dialog Dialog(GameObject ui)
        {
            var go = Child(ui, "Dialog", false);
            var bg = go.AddComponent<Animator>();
            var fadeOut = new AnimationClip { name = "DialogFadeOut", length = 0.3f };
            fadeOut.AddEvent(new AnimationEvent { functionName = "MaybeHide", time = 0.3f });
            bg.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { fadeOut } };
            var dialog = go.AddComponent<Dialog>();
            dialog.bgAnimator = bg;
            Wire(dialog);
            return dialog;
        }

        private static void BuildGame()
        {
            var root = Child(null, "Game", false);
            var game = Share(root.AddComponent<GameController>());
            Art(Share(root.AddComponent<ResourceHolder>()));
            Share(Sound(root));

            var uiObject = Child(root, "UI");
            var ui = Share(uiObject.AddComponent<UiController>());
            ui._content = Share(Add<ContentController>(uiObject, "Content"));
            window = ui._content.window = Share(Pages<Window, Page>(ui._content.gameObject, "Window", WINDOW_PAGES, (w, p) => w.pages = p));
            ui._overlay = Share(Add<OverlayController>(uiObject, "Overlay"));
            fullscreen = ui._overlay.fullscreenWindow = Share(Pages<Fullscreen, FullscreenWindow>(ui._overlay.gameObject, "Fullscreen", FULLSCREEN_PAGES, (f, p) => f.pages = p));
            ui._overlay.battleReport = fullscreen.pages.OfType<BattleReport>().First();
            ui._overlay.groupWarResult = fullscreen.pages.OfType<GroupWarResult>().First();
            ui._overlay.sectorLiberation = fullscreen.pages.OfType<SectorLiberation>().First();
            game.infoOverlay = Share(Add<InfoOverlay>(uiObject, "InfoOverlay"));
            ui._headUpDisplay = Share(Add<HeadUpDisplayController>(uiObject, "HUD"));

            var views = Child(root, "Views");
            game.town = Share(Town(views));
            game.map = Share(Add<MapController>(views, "Map", false));
            game.npc = Share(Add<NpcTownController>(views, "Npc", false));
            game.challenge = Share(Add<ChallengeTownController>(views, "Challenge", false));
            game.groupWar = Share(Add<GroupWarTownController>(views, "GroupWar", false));
            game.transport = Share(Add<TransportTownController>(views, "Transport", false));
            game.outpost = Share(Add<OutpostTownController>(views, "Outpost", false));
            game.views = new AView[] { game.town, game.map, game.npc, game.challenge, game.groupWar, game.transport, game.outpost };
            Map(game.map);
            Battles(game, root);
            BattlePages();
            Outposts();
            GroupWars();
            Wire(game);
            Wire(ui);
        }

        // The game's art: a blank sprite under each name the game looks up: the numbered ones, and the names of
        // the world the server stand-in serves (stubs/server/data/con.json) where the game walks a whole set.
        private static void Art(ResourceHolder holder)
        {
            var con = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "con.json")));
            string[] Keys(string model) => ((Newtonsoft.Json.Linq.JObject)con[model]).Properties().Select(p => p.Name).ToArray();
            var buildings = Keys("buildings");
            var resources = con["buildings"].Children<Newtonsoft.Json.Linq.JProperty>().Select(b => (string)b.Value["resource"])
                .Where(r => !string.IsNullOrEmpty(r)).Distinct().ToArray();
            var sets = new System.Collections.Generic.Dictionary<string, string[]> {
                { "buildings", buildings }, { "buildingIcons", buildings },
                { "resources", buildings.Concat(resources).Concat(resources.Select(r => r + "Depot")).Distinct().ToArray() },
                { "units", Keys("units") }, { "unitIconsGreen", Keys("units") }, { "unitIconsRed", Keys("units") },
                { "unitIcons", new[] { "trooper", "engineer", "support", "assault", "recon", "specops" } },
                { "boosterIcons", Keys("boosterItems") }, { "premiumIcons", Keys("premiumItems") },
                { "durationIcons", Keys("durationItems") }, { "skinImages", Keys("skinItems") }, { "skinIcons", Keys("skinItems") },
                { "groupMemberStatus", new[] { "online", "offline", "applicant" } },
                { "rewardImages", resources.Concat(new[] { "coin", "exp" }).ToArray() },
            };
            var numbers = Enumerable.Range(0, 100).Select(i => i.ToString()).ToArray();
            foreach (var field in typeof(ResourceHolder).GetFields().Where(f => f.FieldType == typeof(Sprite[])))
            {
                var byNumber = typeof(ResourceHolder).GetField(field.Name + "Named").FieldType.GetGenericArguments()[0] == typeof(int);
                var set = byNumber ? numbers : sets.TryGetValue(field.Name, out var named) ? named : new string[0];
                field.SetValue(holder, set.Select(n => (Sprite)Asset(typeof(Sprite), n)).ToArray());
            }
            Wire(holder);
        }

        // An audio source for each sound, ambience and music the game names.
        private static SoundController Sound(GameObject root)
        {
            var sound = Add<SoundController>(root, "Sound");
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
            var go = Child(views, "Town");
            var town = go.AddComponent<TownController>();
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
            Sector[] Sectors(Component region, int count) => Enumerable.Range(0, count).Select(i => Add<Sector>(region.gameObject, "sector" + i, false)).ToArray();
            RegionController Region<T>(int id, int sectors) where T : RegionController
            {
                var region = Add<T>(map.gameObject, "region" + id);
                region.regionID = id;
                region.sectors = Sectors(region, sectors);
                return region;
            }
            map.regions = new[] { Region<OutpostRegionController>(1, 0), Region<RegionController>(2, 6), Region<RegionController>(3, 6), Region<OutpostRegionController>(4, 0) };
            map.groupWarRegion.sectors = Sectors(map.groupWarRegion, 6);
            map.transportIcons = new[] { "cattle", "gold", "fur", "wood" }.Select(type => {
                var icon = Add<TransportIcon>(map.transportContainer, type);
                icon.type = type;
                return icon;
            }).ToArray();
            var outposts = new[] { "1", "2", "3", "4" };
            map.transportPaths = outposts.Select(id => {
                var path = Add<vTween>(map.gameObject, id);
                path.nodes = new[] { Child(path.gameObject, "from").transform, Child(path.gameObject, "to").transform };
                path.nodes[1].position = new Vector3(10, 0, 10);
                return path;
            }).ToArray();
            map.transportPathDisplay = outposts.Select(id => Child(map.transportContainer, id)).ToArray();
        }

        // The views' cameras (the main camera while their view is shown, the screen fader hidden until a fade), their
        // battle grounds and the battle controller that knows them all.
        private static void Battles(GameController game, GameObject root)
        {
            foreach (var camera in game.views.Select(v => v.GetCamera()))
            {
                camera.camera.tag = "MainCamera";
                camera.camera.gameObject.AddComponent<CameraShaker>();
                camera.screenFader.gameObject.SetActive(false);
            }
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
            var battles = game.battle = Child(root, "Battle").AddComponent<BattleController>();
            var grounds = new (AView, ABattleController)[] {
                (game.town, battles.townBattle = game.town.battleController), (game.npc, battles.npcBattle = game.npc.battleController),
                (game.challenge, battles.challengeBattle = game.challenge.battleController), (game.groupWar, battles.groupWarBattle = game.groupWar.battleController),
                (game.transport, battles.transportBattle = game.transport.battleController), (game.outpost, battles.outpostBattle = game.outpost.battleController),
            };
            foreach (var (view, ground) in grounds) Battle(view, ground, unit, damage);
        }

        // A view's battle ground: spawn points, a unit prefab for each of con's battle and defense units, start and play
        // positions matching con's battlePositions / defensePositions (three stages each in the play), a button for each
        // booster item, the damage label of the units' displays, the booster icons of the name plates.
        private static void Battle(AView view, ABattleController ground, GameObject unit, GameObject damage)
        {
            var count = CON["battlePositions"].Count();
            ground.view = view;
            ground.battleSpawnPoint.transform.position = new Vector3(0, 0, -10);
            ground.defenseSpawnPoint.transform.position = new Vector3(0, 0, 20);
            ground.unitPrefabs = ground.unitDefenderPrefabs = ground.unitNpcPrefabs = Enumerable.Repeat(unit, count).ToArray();
            T[] Positions<T>(Component parent, string name, float z) where T : PositionController => Enumerable.Range(0, count).Select(i => {
                var position = Add<T>(parent.gameObject, name + i);
                position.transform.position = new Vector3(2 * i - 5, 0, z);
                return position;
            }).ToArray();
            foreach (var start in ground.GetComponentsInChildren<BattleStartController>(true))
            {
                start.battleController = ground;
                start.unitUiAttackerPrefab.damagePrefab = start.unitUiDefenderPrefab.damagePrefab = damage;
                start.positions = Positions<StartPositionController>(start, "position", 0);
                start.opponentPositions = Positions<PositionController>(start, "opponentPosition", 10);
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
                    var stages = Enumerable.Range(0, 3).Select(s => Positions<PositionController>(play, name + s + "_", z + step * s)).ToArray();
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
            unitPage.buttons = Units("battle").Select(type => Add<UnitSelector>(unitPage.gameObject, type)).ToArray();
            var reports = Page<BattleReportPages>();
            UnityEngine.Object.DestroyImmediate(reports.tabContainerPrefab);
            reports.tabContainerPrefab = EngineHost.Prefab("battleReportsTabs", go => { });
            var tab = EngineHost.Prefab("tab", go => {
                go.AddComponent<CanvasGroup>();
                go.AddComponent<Button>();
                Wire(go.AddComponent<TabButton>());
            });
            T Tab<T>(string tag) where T : TabPage
            {
                var page = Add<T>(reports.gameObject, tag, false);
                page.tag = tag;
                page.tabPrefab = tab;
                return page;
            }
            var battles = Tab<BattleReportsPage>("battleReports");
            battles.stateSprites = Enumerable.Range(0, 12).Select(i => (Sprite)Asset(typeof(Sprite), "state" + i)).ToArray();
            ((BattleEntry)List(battles.reportScroller, Prefab<BattleEntry>()))._page = battles;
            List(Tab<RevengesPage>("battleReports.revenges").revengeScroller, Prefab<RevengeEntry>());
            var challenge = fullscreen.pages.OfType<Challenge>().First();
            RankingChallengeEntry[] Ranking(string name) => Enumerable.Range(0, 3).Select(i => {
                var entry = Add<RankingChallengeEntry>(challenge.gameObject, name + i);
                entry.positionSprites = Enumerable.Range(0, 4).Select(n => (Sprite)Asset(typeof(Sprite), "position" + n)).ToArray();
                return entry;
            }).ToArray();
            challenge.rankingTopThree = Ranking("top");
            challenge.rankingMyRange = Ranking("myRange");
            challenge.units = Units("defense").Select(type => Add<ChallengeUnit>(challenge.gameObject, type)).ToArray();
            challenge.levelSlider.onValueChanged.AddListener(v => challenge.OnSliderChanged());
        }

        // The outposts page: a navigation item for each ware type and the reports (tagged so), the ware icons of the sell
        // section, the transport list, the image of the transport button and the fill of the buildings' sliders.
        private static void Outposts()
        {
            var page = fullscreen.pages.OfType<OutpostsPageController>().First();
            var wares = new[] { "cattle", "gold", "fur", "wood" };
            page.navItems = wares.Concat(new[] { "reports" }).Select(type => {
                var item = Add<OutpostNavItem>(page.gameObject, type);
                item.tag = type;
                return item;
            }).ToArray();
            page.sell.resources = wares.Select(type => (Sprite)Asset(typeof(Sprite), type)).ToArray();
            List(page.reports.transportScroller, Prefab<TransportEntry>());
            page.transport.button.gameObject.AddComponent<Image>();
            foreach (var building in page.buildings.GetComponentsInChildren<OutpostBuilding>(true))
                building.additional.fillRect = (RectTransform)Child(building.additional.gameObject, "fill").AddComponent<Image>().transform;
        }

        // The group war pages: the registration text in its box, the sector's fading start button, the list of
        // the group's wars with the coloured result buttons of its entries (the group page opens on the user's group, the
        // search results hidden).
        private static void GroupWars()
        {
            var registration = window.pages.OfType<GroupWarRegistrationPage>().First();
            registration.regText.transform.SetParent(Child(registration.gameObject, "registration").transform, false);
            window.pages.OfType<GroupWarSectorDetailsPage>().First().startBattle.gameObject.AddComponent<CanvasGroup>();
            var group = fullscreen.pages.OfType<GroupPagesController>().First();
            group.searchPage.result.gameObject.SetActive(false);
            var wars = group.myGroupPage.gwPage;
            ((GroupWarListEntry)List(wars.listScroller, Prefab<GroupWarListEntry>())).result.gameObject.AddComponent<Image>();
        }

        // A list as its page's scene holds it: the scroll content and the entry prefab.
        private static InfiniteScroller<T>.Entry List<T>(InfiniteScroller<T> scroller, InfiniteScroller<T>.Entry prefab)
        {
            scroller.scrollRect.content = (RectTransform)Child(scroller.scrollRect.gameObject, "content").transform;
            return scroller.prefab = prefab;
        }

        private static readonly Newtonsoft.Json.Linq.JObject CON = Newtonsoft.Json.Linq.JObject.Parse(
            System.IO.File.ReadAllText(System.IO.Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "con.json")));

        // A Window or the Fullscreen overlay with its pages, each inactive under its tag.
        private static TOwner Pages<TOwner, TPage>(GameObject parent, string name, (string tag, Type type)[] pages, Action<TOwner, TPage[]> set)
            where TOwner : Component where TPage : Component
        {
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
