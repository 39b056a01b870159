using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using battle;
using battle.start;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.map;
using drataVio.models;
using drataVio.town;
using example;
using prefabs;
using scene;
using scene.transitions;

namespace Game.Tests
{
    // Jobs 10, 11, 13 and 14: the map with its regions and sectors, the NPC battle from its start to its play and report,
    // the battle reports, duels and revenges, the challenge.
    [Collection("game")]
    public class MapAndBattleTests : IDisposable
    {
        /// <summary>
        /// The one fixture of the collection, shared with the other test classes of "game", so its
        /// server and its recorded requests outlive this test.
        /// </summary>
        private readonly GameFixture _game;

        /// <summary>
        /// xUnit injects the collection fixture; nothing is built here.
        /// </summary>
        public MapAndBattleTests(GameFixture game) { _game = game; }

        /// <summary>
        /// xUnit disposes each test's instance after the test, passed or failed, so every test
        /// leaves the game in the town and map states the next one expects.
        /// </summary>
        public void Dispose() => BackToTown();

        /// <summary>
        /// The app's single dialog, used both for yes/no confirmations and for server error
        /// messages.
        /// </summary>
        private static Dialog dialog => App.instance.dialog;

        // Frames of 0.1 s of game time, so a battle plays out faster than real time.
        internal static bool Play(Func<bool> done, int frames = 600)
        {
            // Stops at the first frame after which done holds; with the default 600 frames that is
            // at most 60 s of game time.
            for (var i = 0; i < frames && !done(); i++)
            {
                EngineHost.Frame(0.1f);
                // A 1 ms pause per frame lets work outside the frame loop, such as server answers,
                // move on.
                Thread.Sleep(1);
            }
            // Checked once more so a condition that became true on the last frame still counts.
            return done();
        }

        internal static void Confirm()
        {
            // Each wait fails the test after Until's default 10 s.
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            // btn1 is the confirming button; the same call also dismisses an error dialog.
            dialog.btn1.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !dialog.gameObject.activeSelf));
        }

        // Models changed on the server and fetched by the client, as after the game's own changes.
        internal static void SetModels(GameFixture game, string json)
        {
            game.server.Post("models", json);
            var done = false;
            // The callback marks the refresh finished; its argument is not read.
            new Refresh().Run(r => done = true);
            Assert.True(GameFixture.Until(() => done));
        }

        /// <summary>
        /// Parses the stub file anew on each call, so a test may edit the returned object without
        /// changing the file or other tests' copies.
        /// </summary>
        internal static JObject Data(string model) =>
            JObject.Parse(File.ReadAllText(Path.Combine(ServerStandIn.Root, "stubs", "server", "data", model + ".json")));

        // Back to the town as the tests found it: battles left, the map in its default state under the town.
        internal static void BackToTown()
        {
            // The game's state history: Peek is the current state, and Last is checked for the map
            // default state under the town.
            var game = GameController.instance;
            var history = game._stateHistory;
            // Open pages are hidden first so they don't stay over the views being changed.
            Window.HideSilently();
            Fullscreen.Hide();
            // Takes at most one step per poll and loops until the goal holds: more than two states
            // are unwound instantly, the map default state is left for the town, and any other map
            // state is replaced by the map default, so the next poll toggles it.
            Assert.True(GameFixture.Until(() => {
                if (history.Count > 2) game.ViewBackInstant();
                else if (history.Peek() is MapController.DefaultState) game.ToggleMap();
                else if (history.Peek() is MapController.BaseState) Transitions.InstantReplace(new MapController.DefaultState());
                // The goal is exactly the state the fixture starts the tests in: the town on top,
                // the map default under it, and the town scene shown.
                return history.Peek() is TownController.DefaultState && history.Last() is MapController.DefaultState && Scenes.TownShown();
            }));
            // A short real-time wait lets states entered by these steps open their pages before
            // they are hidden again.
            GameFixture.Frames(0.1f);
            // states entered on the way back may have opened their pages again
            Window.HideSilently();
            Fullscreen.Hide();
        }

        // The view transitions have ended: no camera pans or screen fades.
        internal static bool Settled() =>
            GameController.instance.views.All(v => !v.GetCamera().IsAnimating() && !v.GetCamera().screenFader.gameObject.activeSelf);

        /// <summary>
        /// The colour of the region's mesh material, which the map sets to one of the MapColors
        /// values.
        /// </summary>
        private static Color Color(RegionController region) => region.region.mesh.material.color;

        [Fact]
        public void MapColoursRegionsByIterationAndOpensTheSectorsOfTheCurrentOne()
        {
            var map = Controllers.map;
            // Toggling from the town shows the map and disables the town controller.
            GameController.instance.ToggleMap();
            Assert.True(GameFixture.Until(() => map.isActiveAndEnabled && !Controllers.town.isActiveAndEnabled));
            // the user is at iteration 2: outpost 1 is unlocked, region 2 is the current one, outpost 4 still locked
            var regions = map.regions.ToDictionary(r => r.regionID);
            // Each region is checked against its expected colour by regionID, not by its order in
            // the list.
            Assert.Equal(MapColors.conqueredOutpostRegion, Color(regions[1]));
            Assert.Equal(MapColors.currentRegion, Color(regions[2]));
            Assert.Equal(MapColors.defaultRegion, Color(regions[3]));
            Assert.Equal(MapColors.outpostRegion, Color(regions[4]));
            Assert.True(GameFixture.Shows("Target: Coyote Valley"));

            // a tap on the current region pans to its sectors: the first two liberated
            Transitions.PanReplace(new MapController.IterationState(regions[2]));
            // The sector details appear only after the pan has ended, so Settled is part of the
            // wait.
            Assert.True(GameFixture.Until(() => Settled() && map.sectorDetails.gameObject.activeSelf));
            var sectors = regions[2].sectors;
            Assert.All(sectors, s => Assert.True(s.gameObject.activeSelf));
            // The sector's colour is read from its first material.
            Assert.Equal(MapColors.conqueredSector, sectors[1].mesh.materials[0].color);
            Assert.Equal(MapColors.freeSector, sectors[2].mesh.materials[0].color);
            Assert.False(regions[2].region.gameObject.activeSelf);

            // a liberated sector ignores the tap, a free one opens its details with its army and loot
            map.ShowSectorDetails(1);
            // Sector 1 is already liberated, so its details page stays closed.
            Assert.False(Window.IsVisible());
            map.ShowSectorDetails(2);
            var page = GameFixture.Page<SectorDetailsPage>("sectorDetails");
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled));
            // Unit count and money come from the stubbed map data of sector 2.
            Assert.Equal("16", page.txtUnitNum.text);
            Assert.Equal("240", page.money.value.text);
            Assert.True(page.btnChangeOpponent.interactable);

            // a new opponent for 2 coins: the map the answer carries refreshes the page
            var world = Data("map");
            // A deep clone, so world keeps the stubbed sectors for the restore at the end of the
            // test.
            var changed = (JArray)world["sectors"].DeepClone();
            // 9 trooper2 plus 9 gunner make the 18 units the page must show afterwards, against
            // the 16 before.
            changed[2]["units"] = new JObject { ["trooper2"] = 9, ["gunner"] = 9 };
            // Posted before the click, so the server already holds the new map when the client
            // refreshes after the change request.
            _game.server.Post("models", new JObject { ["map"] = new JObject { ["sectors"] = changed } }.ToString());
            page.OnChangeOpponentClick();
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            Assert.Equal("Find a new opponent for 2 coins?", dialog.message.text);
            Confirm();
            // The request names the sector whose opponent is changed.
            Assert.Equal(2, (int)_game.AwaitRequest("changeOpponent")["sectorID"]);
            // The page updates only once the answer's map has arrived, hence the wait.
            Assert.True(GameFixture.Until(() => page.txtUnitNum.text == "18"));

            // the battle starts in the NPC town with the sector's army on its positions
            page.OnStartBattleClick();
            // The battle start belongs to the NPC town's battle controller, not to the home
            // town's.
            var start = Controllers.npc.battleController.battleStart;
            Assert.True(GameFixture.Until(() => Settled() && start.isActiveAndEnabled && !Window.IsVisible()));
            // Defense unit types are sorted so the check doesn't depend on their placing order.
            Assert.Equal(new[] { "gunner", "trooper2" }, Controllers.npc.battleController.defenseUnits.Select(u => u.model.type).OrderBy(t => t));
            // No own units are placed yet, so the start button stays disabled.
            Assert.False(start.startButton.interactable);

            // Leaving the battle clears its defense units, as the next assertion shows.
            BackToTown();
            Assert.Empty(Controllers.npc.battleController.defenseUnits);
            // Puts the stubbed sectors back so the later tests find sector 2 with its original
            // army.
            SetModels(_game, new JObject { ["map"] = new JObject { ["sectors"] = world["sectors"] } }.ToString());
        }

        // The NPC battle of sector 2 set up in the NPC town as the sector page starts it.
        private static BattleStartController StartNpcBattle()
        {
            // Opens the details of sector 2, the current free sector, and starts its battle as the
            // page's button does.
            Controllers.map.ShowSectorDetails(2);
            GameFixture.Page<SectorDetailsPage>("sectorDetails").OnStartBattleClick();
            var start = Controllers.npc.battleController.battleStart;
            Assert.True(GameFixture.Until(() => Settled() && start.isActiveAndEnabled));
            return start;
        }

        // A tap on a start position, a unit type and amount chosen on the unit page.
        private static void Assign(BattleStartController start, int position, string type, int amount)
        {
            // Each position opens the shared unit page for that position.
            start.positions[position].OnClick();
            var page = GameFixture.Page<BattleStartUnitPage>("battleStartUnit");
            Assert.True(page.isActiveAndEnabled);
            page.OnUnitButtonClick(type);
            // The amount is typed into the input and then handled as an edit before submitting.
            page.input.text = amount.ToString();
            page.OnInputChange();
            page.OnSubmitClick();
            // Submitting closes the unit page.
            Assert.False(Window.IsVisible());
        }

        [Fact]
        public void NpcBattleStartsWithUnitsAndBoostersAndPlaysToItsReport()
        {
            // Engineers go to position 0 and troopers to position 1, which the sent positions
            // below must mirror.
            var start = StartNpcBattle();
            var ground = Controllers.npc.battleController;
            Assign(start, 0, "engineer", 6);
            Assign(start, 1, "trooper", 12);
            // the name plate counts the placed units
            Assert.Equal("18", start.ownNamePlate.losses.text);
            Assert.True(start.startButton.interactable);
            // Boosters are picked by their button's name, which is also the name sent to the
            // server.
            start.booster.boosterButtons.First(b => b.name == "powerOffensive").OnClick();
            // the units run to their positions
            Assert.True(Play(() => ground.battleUnits.All(u => u.IsOnTargetPosition())));
            Assert.Equal(start.positions[1], ground.battleUnits.First(u => u.model.type == "trooper").position);

            // Cleared so the await below sees only this battle's request.
            _game.ClearRequests();
            // the last shot on support2 is more than its 3 units left
            var result = Data("results/startBattle");
            // Raises the damage of that shot in the stubbed battle to 5, so support2 ends at 0
            // units and dead.
            result["battle"]["turns"][2]["a"][0][2] = 5;
            // The server answers the next startBattle with this edited result instead of its stub.
            _game.server.Post("next", new JObject { ["action"] = "startBattle", ["result"] = result }.ToString());
            start.OnStartBattleClick();
            // The battle's parameters travel as a JSON string inside the request fields, hence the
            // second parse.
            var sent = JObject.Parse((string)_game.AwaitRequest("startBattle")["params"]);
            Assert.Equal(2, (int)sent["_sectorID"]);
            Assert.Equal(new JObject { ["engineer"] = 6, ["trooper"] = 12 }, sent["_units"]);
            Assert.Equal(new JObject { ["engineer"] = 0, ["trooper"] = 1 }, sent["_positions"]);
            Assert.Equal(new JArray("powerOffensive"), sent["_boosters"]);

            // the answer's battle plays in the NPC town: shots bring the units down to the survivors
            var play = ground.battlePlay;
            Assert.True(GameFixture.Until(() => play.isActiveAndEnabled));
            var report = GameFixture.Page<BattleReport>("battleReport");
            // The report opens only after the whole battle has played, so the wait steps game
            // time.
            Assert.True(Play(() => report.isActiveAndEnabled));
            // Sorted by type: 3 engineers of 6 and 9 troopers of 12 survive.
            Assert.Equal(new[] { 3, 9 }, ground.battleUnits.OrderBy(u => u.model.type).Select(u => u.model.amount));
            Assert.True(ground.defenseUnits.Single(u => u.model.type == "support2").dead);
            Assert.Equal(0, ground.defenseUnits.Single(u => u.model.type == "support2").model.amount);
            Assert.Equal("Victory", report.resultText.text);
            Assert.Equal("150", report.money.value.text);
            // The 9/12 text shows survivors against the troopers sent.
            Assert.True(GameFixture.Shows("9/12"));

            // closing the report leaves the battle for the town
            report.OnCloseClick();
            // Closing the report returns to the town with a view transition, hence Settled.
            Assert.True(GameFixture.Until(() => Settled() && Scenes.TownShown()));
            Assert.False(play.isActiveAndEnabled);
            Assert.Empty(ground.battleUnits);
        }

        [Fact]
        public void BattleReportsListTheBattlesMarkThemReadAndReplayOne()
        {
            // The old count is kept to restore it at the end of the test.
            var unread = Models.user.numUnreadBattles;
            SetModels(_game, "{\"user\": {\"numUnreadBattles\": 2}}");
            // Cleared so the page's own requests can be checked alone.
            _game.ClearRequests();
            Window.Show("battleReports");
            var page = GameFixture.Page<BattleReportsPage>("battleReports");
            Assert.True(GameFixture.Until(() => page.reportScroller.isActiveAndEnabled));
            // Opening the page both fetches the battles and marks them read.
            Assert.NotEmpty(_game.Requests("getBattles"));
            Assert.NotEmpty(_game.Requests("markBattlesRead"));
            var entries = page.reportScroller.GetComponentsInChildren<BattleEntry>();
            // Entries follow the order of the stubbed battles.
            Assert.Equal(new[] { 9001, 9002 }, entries.Select(e => e.battleID));
            Assert.Equal(new[] { "Won", "Lost" }, entries.Select(e => e.stateButtonText.text));
            Assert.Equal(new[] { "Wild Bunch Gang", "Rattler" }, entries.Select(e => e.opponentName.text));

            // the won battle against the NPCs replays in the NPC town, then its report shows
            page.OnBattleClicked(entries[0]);
            // The replay fetches the clicked battle by its ID before playing it.
            Assert.Equal(9001, (int)_game.AwaitRequest("getBattleInfo")["battleID"]);
            var play = Controllers.npc.battleController.battlePlay;
            Assert.True(GameFixture.Until(() => play.isActiveAndEnabled && !Window.IsVisible()));
            var report = GameFixture.Page<BattleReport>("battleReport");
            Assert.True(Play(() => report.isActiveAndEnabled));
            Assert.Equal("Victory", report.resultText.text);
            report.OnCloseClick();
            Assert.True(GameFixture.Until(() => Settled() && Scenes.TownShown()));
            // Restores the unread count read at the start.
            SetModels(_game, "{\"user\": {\"numUnreadBattles\": " + unread + "}}");
        }

        [Fact]
        public void BossBattleReportReplaysInTheHalloweenViewAndEndsInItsReport()
        {
            // Both stubs are edited alike so the listed battle and its fetched info agree.
            var battles = Data("results/getBattles");
            var info = Data("results/getBattleInfo");
            // A chained assignment sets the same battleID on both copies; the sector ID is the
            // only other change.
            battles["battles"][0]["battleID"] = info["battleID"] = 9003;
            battles["battles"][0]["sectorID"] = info["sectorID"] = 300;
            // Two answers are queued, one for the list and one for the battle info the click
            // fetches.
            _game.server.Post("next", new JObject { ["action"] = "getBattles", ["result"] = battles }.ToString());
            _game.server.Post("next", new JObject { ["action"] = "getBattleInfo", ["result"] = info }.ToString());
            Window.Show("battleReports");
            var page = GameFixture.Page<BattleReportsPage>("battleReports");
            BattleEntry boss = null;
            // The entry is captured inside the wait so it can be clicked once the list holds it.
            Assert.True(GameFixture.Until(() => (boss = page.reportScroller.GetComponentsInChildren<BattleEntry>().FirstOrDefault(e => e.battleID == 9003)) != null));
            page.OnBattleClicked(boss);
            // This battle plays in the Halloween town view's controller, not in the NPC town.
            var play = GameController.instance.views.OfType<HalloweenTownController>().First().battleController.battlePlay;
            Assert.True(GameFixture.Until(() => play.isActiveAndEnabled && !Window.IsVisible()));
            var report = GameFixture.Page<BattleReport>("battleReport");
            Assert.True(Play(() => report.isActiveAndEnabled));
            report.OnCloseClick();
            Assert.True(GameFixture.Until(() => Settled() && Scenes.TownShown()));
        }

        [Fact]
        public void PvpDetailsShowTheDuelChangeTheOpponentWithATokenAndStartTheDuelInTheTown()
        {
            GameController.instance.ShowPvPDetails();
            // Opening the details fetches the duel opponent first.
            _game.AwaitRequest("getDuelOpponent");
            var page = GameFixture.Page<PvPDetailsPage>("pvpDetails");
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled));
            Assert.Equal("Belle", page._txtOpponentName.text);
            Assert.Equal("Dust Lords", page._txtOpponentGroupName.text);
            Assert.Equal("18", page._txtUnitNum.text);
            Assert.Equal("350", page.money.value.text);

            // the user holds a token: the change is free, after a yes
            page.OnChangeOpponentClick();
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            // With one token left the change costs nothing, but still asks for a yes.
            Assert.Equal("Find a new opponent with a free token? Tokens left: 1", dialog.message.text);
            Confirm();
            _game.AwaitRequest("changeDuelOpponentWithToken");
            Assert.True(GameFixture.Until(() => page._txtOpponentName.text == "Jesse"));
            // The new opponent has no group, so its group name is hidden.
            Assert.False(page._txtOpponentGroupName.gameObject.activeSelf);
            Assert.Equal("11", page._txtUnitNum.text);

            // the duel is fought in the town, the opponent's army on its positions
            page.OnStartBattleClick();
            // Duels use the home town's battle controller.
            var start = Controllers.town.battleController.battleStart;
            Assert.True(GameFixture.Until(() => Settled() && start.isActiveAndEnabled && !Window.IsVisible()));
            Assert.Equal("Jesse", start.opponentNamePlate.username.text);
            Assert.Equal(new[] { "gunner", "trooper2" }, Controllers.town.battleController.defenseUnits.Select(u => u.model.type).OrderBy(t => t));
        }

        [Fact]
        public void RevengesListTheLostBattlesAndTheRevengeIsFoughtInTheTown()
        {
            // The revenges page is a sub-page of the battle reports, opened by its own tag.
            Window.Show("battleReports.revenges");
            var page = GameFixture.Page<RevengesPage>("battleReports.revenges");
            Assert.True(GameFixture.Until(() => page.revengeScroller.isActiveAndEnabled));
            _game.AwaitRequest("getPossibleRevenges");
            var entry = page.revengeScroller.GetComponentInChildren<RevengeEntry>();
            Assert.Equal("Rattler", entry.opponentName.text);
            // Only the hours part of the remaining time is checked.
            Assert.StartsWith("22h ", entry.timeText.text);

            entry.OnButtonClick();
            // The revenge opponent is fetched for the lost battle 9002 of the entry.
            Assert.Equal(9002, (int)_game.AwaitRequest("getRevengeOpponent")["battleID"]);
            var details = GameFixture.Page<RevengeDetailsPage>("revengeDetails");
            Assert.True(GameFixture.Until(() => details.isActiveAndEnabled));
            Assert.Equal("Rattler", details.txtOpponentName.text);
            Assert.Equal("18", details.txtUnitNum.text);
            Assert.Equal("400", details.money.value.text);

            // the revenge names the opponent and the battle it answers
            details.OnStartBattleClick();
            var start = Controllers.town.battleController.battleStart;
            Assert.True(GameFixture.Until(() => Settled() && start.isActiveAndEnabled));
            Assign(start, 0, "trooper", 10);
            var revenge = Data("results/startBattle");
            // The answer for the revenge is built from the startBattle stub, with the revenge's
            // sector and defender.
            revenge["sectorID"] = 501;
            revenge["defender"] = Data("results/getRevengeOpponent")["revenge"]["opponent"];
            _game.server.Post("next", new JObject { ["action"] = "startBattle", ["result"] = revenge }.ToString());
            start.OnStartBattleClick();
            var sent = JObject.Parse((string)_game.AwaitRequest("startBattle")["params"]);
            Assert.Equal(501, (int)sent["_sectorID"]);
            // The defender's user ID and the battle being answered are sent with the sector.
            Assert.Equal(2001, (int)sent["_defenderUserID"]);
            Assert.Equal(9002, (int)sent["_originalBattleID"]);
            // the revenge plays in the town
            Assert.True(GameFixture.Until(() => Settled() && Controllers.town.battleController.battlePlay.isActiveAndEnabled));
        }

        [Fact]
        public void DuelOpponentChangeCostsCoinsWithoutTokensAndOpensTheShopWhenCoinsAreShort()
        {
            var user = Models.user;
            // Tokens and coins are saved as models JSON so SetModels can put them back at the end.
            var restore = new JObject { ["user"] = new JObject { ["changeOpponentToken"] = user.changeOpponentToken, ["coin"] = user.coin } }.ToString();
            // No tokens and 2 coins: the change must be paid in coins and the user cannot afford
            // it.
            SetModels(_game, "{\"user\": {\"changeOpponentToken\": 0, \"coin\": 2}}");
            GameController.instance.ShowPvPDetails();
            var page = GameFixture.Page<PvPDetailsPage>("pvpDetails");
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled));
            _game.ClearRequests();

            page.OnChangeOpponentClick();
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            // Without a token the price is 3 coins, more than the 2 held.
            Assert.Equal("Find a new opponent for 3 coins?", dialog.message.text);
            Confirm();
            // Too few coins opens the shop instead of sending the change.
            Assert.True(GameFixture.Until(() => GameFixture.Page<Shop>("shop").isActiveAndEnabled));
            Assert.Empty(_game.Requests("changeDuelOpponent"));
            // Closes the shop, which opened in the fullscreen overlay.
            Fullscreen.Hide();

            // With exactly 3 coins the same yes sends the paid change.
            SetModels(_game, "{\"user\": {\"coin\": 3}}");
            page.OnChangeOpponentClick();
            Confirm();
            _game.AwaitRequest("changeDuelOpponent");
            Assert.True(GameFixture.Until(() => page._txtOpponentName.text == "Jesse"));
            // Restores the tokens and coins saved above.
            SetModels(_game, restore);
        }

        [Fact]
        public void BattleStartPlacesOnlyTheUnitsThereAreAndStaysOnAServerError()
        {
            // Starts a new NPC battle, since the previous test's BackToTown cleared its units.
            var start = StartNpcBattle();
            var ground = Controllers.npc.battleController;
            // 20 troopers at position 0, then 15 engineers at position 1.
            Assign(start, 0, "trooper", 20);
            Assign(start, 1, "engineer", 15);
            // the slider stops at the units left: 35 in town, 20 placed
            Assert.Equal(15, ground.battleUnits.Single(u => u.model.type == "engineer").model.amount);
            // a type placed elsewhere cannot be taken again
            Assign(start, 1, "trooper", 10);
            Assert.Equal(new[] { "engineer", "trooper" }, ground.battleUnits.Select(u => u.model.type).OrderBy(t => t));
            // The trooper pick at position 1 was refused, so the amount 10 went to the engineers
            // already there.
            Assert.Equal(10, ground.battleUnits.Single(u => u.model.type == "engineer").model.amount);
            // all units placed: a free position opens no page
            Assign(start, 1, "engineer", 15);
            // Position 2 is free, but no units remain to place.
            start.positions[2].OnClick();
            Assert.False(Window.IsVisible());

            // none left on a position clears it; with no units the battle does not start
            Assign(start, 0, "trooper", 0);
            // An amount of 0 removes the units from the position.
            Assign(start, 1, "engineer", 0);
            Assert.Empty(ground.battleUnits);
            // An empty position shows its bonus plate again.
            Assert.True(start.positions[0].bonusPlate.activeSelf);
            Assert.False(start.startButton.interactable);
            _game.ClearRequests();
            start.OnStartBattleClick();
            // A real-time wait long enough for a request to reach the server, had one been sent.
            GameFixture.Frames(0.3f);
            Assert.Empty(_game.Requests("startBattle"));

            // a server error keeps the battle start
            Assign(start, 0, "support", 5);
            // statusCode 2 makes the server answer the next startBattle with an error and no
            // result.
            _game.server.Post("next", "{\"action\": \"startBattle\", \"statusCode\": 2}");
            start.OnStartBattleClick();
            _game.AwaitRequest("startBattle");
            // The error shows in the dialog, which is dismissed like a confirmation.
            Confirm();
            // After the error the battle start stays open.
            Assert.True(start.isActiveAndEnabled);

            // without units in town the position tells so
            var units = new JObject { ["town"] = new JObject { ["battleUnits"] = JObject.FromObject(Models.town.battleUnits) } }.ToString();
            // All offense unit types set to zero in the town model.
            SetModels(_game, "{\"town\": {\"battleUnits\": {\"trooper\": 0, \"engineer\": 0, \"support\": 0}}}");
            start.positions[3].OnClick();
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            Assert.Equal("You have no offense units.", dialog.message.text);
            Confirm();
            // Restores the town's units saved before the change.
            SetModels(_game, units);
        }

        [Fact]
        public void ChallengeShowsItsLevelsAndRankingAndItsBattlePlaysInTheChallengeTown()
        {
            // The challenge is reached through its own region on the map.
            Controllers.map.challengeRegion.HandleClick();
            var page = GameFixture.Page<Challenge>("challenge");
            // The ranking shows only after the overview has arrived.
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled && page.rankingContainer.activeSelf));
            _game.AwaitRequest("getChallengeOverview");
            Assert.Equal("Rattler", page.rankingTopThree[0].textTop.text);
            Assert.Equal(new[] { "Mabel", "Dusty", "Clem" }, page.rankingMyRange.Select(e => e.textTop.text));
            // level 2 reached: level 3 is open, its army and full awards shown
            Assert.Equal("Level 3", page.levelText.text);
            // The unit counts of level 3's army, one text per unit slot.
            Assert.Equal(new[] { "12", "8", "4", "2", "0", "0" }, page.units.Select(u => u.unitNumText.text));
            Assert.Equal(new[] { "30", "400", "2" }, page.awardContainer.GetComponentsInChildren<ChallengeAwardEntry>().Select(a => a.amountText.text));
            // a level done before keeps its money award secret
            page.levelSlider.value = 1;
            // Moving the slider switches the shown level and its awards.
            Assert.Equal("Level 1", page.levelText.text);
            Assert.Equal(new[] { "10", "?" }, page.awardContainer.GetComponentsInChildren<ChallengeAwardEntry>().Select(a => a.amountText.text));

            // the level's army takes the strongest positions
            page.OnStartButtonClick();
            var ground = Controllers.challenge.battleController;
            var start = ground.battleStart;
            Assert.True(GameFixture.Until(() => Settled() && start.isActiveAndEnabled && !page.isActiveAndEnabled));
            // Defense amounts are checked in the order the controller holds them.
            Assert.Equal(new[] { 5, 3 }, ground.defenseUnits.Select(u => u.model.amount));
            Assign(start, 0, "trooper", 10);
            var result = Data("results/startBattle");
            // The answer carries the challenge's sector ID, the same one the client must send.
            result["sectorID"] = 1001;
            _game.server.Post("next", new JObject { ["action"] = "startBattle", ["result"] = result }.ToString());
            start.OnStartBattleClick();
            Assert.Equal(1001, (int)JObject.Parse((string)_game.AwaitRequest("startBattle")["params"])["_sectorID"]);
            Assert.True(GameFixture.Until(() => Settled() && ground.battlePlay.isActiveAndEnabled));

            // after the report the town shows the challenge again
            var report = GameFixture.Page<BattleReport>("battleReport");
            Assert.True(Play(() => report.isActiveAndEnabled));
            report.OnCloseClick();
            // Closing the report reopens the challenge page over the town.
            Assert.True(GameFixture.Until(() => Settled() && Scenes.TownShown() && page.isActiveAndEnabled));
        }

        [Fact]
        public void UnitSlowsDownOnTheLastStepsBeforeItsStoppingDistanceAndArrives()
        {
            var ground = Controllers.town.battleController;
            // A trooper made by hand from the first unit prefab, outside any battle.
            var unit = ground.unitsContainer.AddInstance<UnitController>(ground.unitPrefabs[0]);
            unit.SetData(new UnitModel(BattlePartyType.OWN, "trooper", 5));
            // With a stopping distance of 1.5 and a target at z = 4, the unit should stop at z =
            // 2.5.
            unit.navMeshAgent.stoppingDistance = 1.5f;
            unit.WarpToPosition(Vector3.zero);
            var arrived = false;
            var slowed = false;
            // Then runs the callback once the unit has arrived.
            unit.RunToPosition(new Vector3(0, 0, 4)).Then(() => arrived = true);
            // Frames of 0.02 s of game time, at most 200 of them, or 4 s.
            for (var i = 0; i < 200 && !arrived; i++)
            {
                EngineHost.Frame(0.02f);
                var speed = unit.navMeshAgent.speed;
                // Records whether, while still running, the unit ever moved slower than its normal
                // speed but was not stopped.
                slowed |= unit.running && speed > 0 && speed < UnitController.ENTERING_AGENT_SPEED;
            }
            Assert.True(arrived);
            Assert.True(slowed);
            Assert.False(unit.running);
            // 4 − 1.5 = 2.5, compared to three decimal places.
            Assert.Equal(2.5f, unit.transform.position.z, 3);
            // The unit is destroyed so it doesn't stay in the shared town's container for later
            // tests.
            UnityEngine.Object.Destroy(unit.gameObject);
        }
    }
}
