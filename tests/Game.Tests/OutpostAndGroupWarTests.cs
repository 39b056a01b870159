/*
 * Exercises outposts, their transport wagons and group wars against the fixture's stub server.
 * Most steps queue the server's next answer first, through `_game.server.Post` with "models" or
 * "next". They then call a UI handler directly, await the request it sends and poll until the UI
 * shows the answer. Every test shares one game and one model set, so a test that changes models
 * puts the saved or fixture values back. Dispose returns to the town after each test, even one
 * that failed.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using drataVio;
using drataVio.map;
using drataVio.models;
using prefabs;
using scene;
using scene.transitions;
using scene.ui;
using static Game.Tests.MapAndBattleTests;

namespace Game.Tests
{
    // Jobs 15 and 17: outposts and their transports, group wars.
    [Collection("game")]
    public class OutpostAndGroupWarTests : IDisposable
    {
        /// <summary>
        /// Fixture injected by xUnit for the "game" collection; it holds the stub server and the
        /// log of requests the game sent.
        /// </summary>
        private readonly GameFixture _game;

        public OutpostAndGroupWarTests(GameFixture game) { _game = game; }

        /// <summary>
        /// xUnit calls Dispose after every test in this class, so the next test starts from the
        /// town view.
        /// </summary>
        public void Dispose() => BackToTown();

        /// <summary>
        /// Returns a round-trip ("o") timestamp offset from the server clock; negative values lie
        /// in the past, so At(-60) is one minute before server now.
        /// </summary>
        private static string At(int seconds) => App.ServerNow.AddSeconds(seconds).ToString("o");

        /// <summary>
        /// Builds outpost 1's cattle transport as the server sends it; an omitted start or end
        /// stays JSON null. For example, Cattle("active", 15, -60, 1740) started a minute ago and
        /// ends 29 minutes from now.
        /// </summary>
        private static JObject Cattle(string status, int amount, int? started = null, int? ends = null) => JObject.FromObject(new {
            outpostID = 1, wareType = "cattle", status, amount,
            dtStart = started.HasValue ? At(started.Value) : null, dtEnd = ends.HasValue ? At(ends.Value) : null
        });

        // The map with the next answer: the cattle transport of outpost 1 as given.
        private void NextTransport(JObject cattle) =>
            _game.server.Post("models", new JObject { ["map"] = new JObject { ["transports"] = new JObject { ["cattle"] = cattle } } }.ToString());

        [Fact]
        public void TransportRunsFromTheOutpostPageThroughItsTravelToUnloading()
        {
            var map = Controllers.map;
            GameController.instance.ToggleMap();
            // The map toggle pans the camera, so the test waits for it to settle before reading
            // map icons.
            Assert.True(GameFixture.Until(() => Settled() && map.isActiveAndEnabled));
            // the cattle wagon of outpost 1 loads in town: not on the map yet
            var icon = map.transportIcons.Single(i => i.type == "cattle");
            // A loading wagon has no place on the map, so its icon is hidden.
            Assert.True(GameFixture.Until(() => !icon.gameObject.activeSelf));
            icon.OnClick();
            var page = GameFixture.Page<OutpostsPageController>("outpost");
            var transport = page.transport;
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled && transport.isActiveAndEnabled));
            Assert.Contains("Dead Man's Flats", page.header.text);
            Assert.Equal("Start transport", transport.buttonCaption.text);
            Assert.True(transport.button.interactable);

            // started, the wagon travels to the outpost: on its path on the map, done early for coins
            NextTransport(Cattle("active", 15, -60, 1740));
            transport.OnButtonClick();
            Assert.Equal("cattle", (string)_game.AwaitRequest("startTransport")["wareType"]);
            // Once active, the button offers early completion, and the destination is shown.
            Assert.True(GameFixture.Until(() => transport.buttonCaption.text.StartsWith("Complete for") && transport.toDistrict.activeSelf));
            Assert.True(GameFixture.Until(() => icon.gameObject.activeSelf));
            Assert.Equal(icon.transporting, icon.icon.sprite);
            var path = map.transportPaths.Single(p => p.name == "1").nodes;
            // One minute into the trip, the icon sits near the path's first node but not on it:
            // more than 0.1 and less than 1 unit away.
            Assert.InRange(Vector3.Distance(path[0].position, icon.transform.position), 0.1f, 1f);

            NextTransport(Cattle("unloading", 15));
            transport.OnButtonClick();
            // Completing early asks for confirmation first; finishTransport is sent only after
            // Confirm.
            Confirm();
            _game.AwaitRequest("finishTransport");
            Assert.True(GameFixture.Until(() => transport.buttonCaption.text == "Unload"));

            // a full cattle storage takes nothing
            var wares = new JObject { ["town"] = new JObject { ["wares"] = JObject.FromObject(Models.town.wares) } }.ToString();
            // With 200 cattle stored, unloading 15 more is refused with a dialog.
            SetModels(_game, "{\"town\": {\"wares\": {\"cattle\": 200}}}");
            transport.OnButtonClick();
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf));
            Assert.Equal("Your Cattle storage is full.", App.instance.dialog.message.text);
            Confirm();
            // Restores the saved wares so the unload below can succeed.
            SetModels(_game, wares);

            // unloaded, the wagon loads again
            NextTransport(Cattle("loading", 0));
            transport.OnButtonClick();
            Assert.Equal("cattle", (string)_game.AwaitRequest("unloadTransport")["wareType"]);
            Assert.True(GameFixture.Until(() => transport.buttonCaption.text == "Start transport"));
            // Puts the fixture's original transports back, since this test left the wagon in its
            // loading state.
            SetModels(_game, new JObject { ["map"] = new JObject { ["transports"] = Data("map")["transports"] } }.ToString());
        }

        [Fact]
        public void OutpostPageSellsTheWaresListsTheTransportsAndAssignsTheNextOutpost()
        {
            UiController.headUpDisplay.GetComponentInChildren<drataVio.scene.ui.MainHudTopRightController>(true).OnOpenOutpostPageClick("cattle");
            var page = GameFixture.Page<OutpostsPageController>("outpost");
            var sell = page.sell;
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled && sell.isActiveAndEnabled));
            // 40 cattle at 12 each
            Assert.Equal("40", sell.stored.text);
            Assert.Equal("480", sell.total.text);
            // Saves the wares so that the money and cattle changes below can be undone.
            var town = new JObject { ["town"] = new JObject { ["wares"] = JObject.FromObject(Models.town.wares) } }.ToString();

            // the money storage must take the price
            SetModels(_game, "{\"town\": {\"wares\": {\"money\": 4995}}}");
            sell.OnSellButtonClick();
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf));
            Assert.Equal("Storage full", App.instance.dialog.title.text);
            Confirm();
            // The refusal happens in the client; the request log stays empty for sellTradeWare.
            Assert.Empty(_game.Requests("sellTradeWare"));
            SetModels(_game, town);

            // Queued answer to the sale: the cattle is gone and the money has grown.
            _game.server.Post("models", "{\"town\": {\"wares\": {\"money\": 1680, \"cattle\": 0}}}");
            sell.OnSellButtonClick();
            Assert.Equal("cattle", (string)_game.AwaitRequest("sellTradeWare")["wareType"]);
            Assert.True(GameFixture.Until(() => sell.stored.text == "0"));
            // With nothing stored, the sell button is disabled.
            Assert.False(sell.btnSell.interactable);
            SetModels(_game, town);

            // the reports list the transports
            page.OnNavItemClick("reports");
            Assert.True(GameFixture.Until(() => page.reports.transportScroller.isActiveAndEnabled));
            // The reports pane loads its list through a getTransports request when it opens.
            _game.AwaitRequest("getTransports");
            var entries = page.reports.transportScroller.GetComponentsInChildren<TransportEntry>();
            // Entries keep the server's order; the third one is the robbery.
            Assert.Equal(new[] { "Unloaded", "Arrived at the outpost", "Robbed" }, entries.Select(e => e.resultText.text));
            Assert.Equal("-5", entries[2].amount.text);

            // gold has no outpost yet: the next one (2) opens once region 2 is liberated
            page.OnNavItemClick("gold");
            var hint = page.lockedPane;
            Assert.True(hint.isActiveAndEnabled);
            Assert.False(page.transportAndSell.activeSelf);
            Assert.Equal("Liberate more regions first.", hint.hintText.text);
            Assert.False(hint.btnStart.interactable);
            // Raising the iteration to 3 enables the start button without reopening the page.
            SetModels(_game, "{\"user\": {\"iteration\": 3}}");
            Assert.True(GameFixture.Until(() => hint.btnStart.interactable));
            hint.OnStartButtonClick();
            var assign = _game.AwaitRequest("assignOutpost");
            Assert.Equal("gold", (string)assign["wareType"]);
            Assert.Equal(2, (int)assign["outpostID"]);
            // Puts the iteration back for later tests.
            SetModels(_game, "{\"user\": {\"iteration\": 2}}");
        }

        [Fact]
        public void RobbedOutpostAndBlockedTransportOpenTheirSectorsAndTheirBattles()
        {
            // Four troopers and two gunners, so the detail pages below show six units and the
            // battle has two defense unit types.
            var army = new JObject { ["trooper2"] = 4, ["gunner"] = 2 };
            var positions = new JObject { ["trooper2"] = 0, ["gunner"] = 1 };
            // Started ten minutes ago and due in twenty; dtBlocked five minutes ago marks the
            // wagon as stopped on the way.
            var blocked = Cattle("active", 15, -600, 1200);
            blocked["dtBlocked"] = At(-300);
            SetModels(_game, new JObject { ["map"] = new JObject {
                ["transports"] = new JObject { ["cattle"] = blocked },
                ["outpostSectors"] = new JArray(new JObject { ["sectorID"] = 701, ["units"] = army, ["positions"] = positions, ["dtEnd"] = At(3600) }),
                ["transportSectors"] = new JArray(new JObject { ["sectorID"] = 601, ["units"] = army, ["positions"] = positions }),
            } }.ToString());

            // the map shows the robbery's countdown over outpost 1 and the blocked wagon
            var map = Controllers.map;
            GameController.instance.ToggleMap();
            var outpost = map.regions.OfType<drataVio.map.OutpostRegionController>().Single(r => r.regionID == 1);
            var icon = map.transportIcons.Single(i => i.type == "cattle");
            // The robbery icon and the blocked sprite both appear only after the models reach the
            // map, so all three conditions are polled together.
            Assert.True(GameFixture.Until(() => Settled() && outpost.outpostIcon.gameObject.activeSelf && icon.icon.sprite == icon.blocked));
            Assert.True(icon.gameObject.activeSelf);
            // The robbery ends an hour out, and some time has passed, so the countdown reads 59
            // minutes.
            Assert.StartsWith("59m", outpost.outpostIcon.countdown.text);
            // a destroyed icon's countdown stops
            var copy = UnityEngine.Object.Instantiate(outpost.outpostIcon, outpost.transform);
            copy.Init(Models.map.outpostSectors[0]);
            UnityEngine.Object.Destroy(copy.gameObject);
            // Unity destroys the object at the end of the frame, so the test lets frames run
            // before clearing the text.
            GameFixture.Frames(0.1f);
            copy.countdown.text = "";
            // Waits longer than one second, so a running countdown would have written to the text
            // again.
            GameFixture.Frames(1.2f);
            Assert.Equal("", copy.countdown.text);

            // the outposts page sends the robbery to its sector and battle
            UiController.headUpDisplay.GetComponentInChildren<drataVio.scene.ui.MainHudTopRightController>(true).OnOpenOutpostPageClick("cattle");
            var page = GameFixture.Page<OutpostsPageController>("outpost");
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled && page.transport.robberyOverlay.activeSelf));
            // During a robbery the transport button is disabled; only the robbery icon leads on.
            Assert.False(page.transport.button.interactable);
            page.transport.OnRobberyIconClick();
            var details = GameFixture.Page<OutpostDetailsPage>("outpostDetails");
            // Opening the details replaces the outposts page rather than stacking on it.
            Assert.True(GameFixture.Until(() => details.isActiveAndEnabled && !page.isActiveAndEnabled));
            Assert.Equal("6", details._txtUnitNum.text);
            Assert.StartsWith("59m", details.countdown.text);
            details.OnStartBattleClick();
            var robbers = Controllers.outpost.battleController;
            Assert.True(GameFixture.Until(() => Settled() && robbers.battleStart.isActiveAndEnabled));
            Assert.Equal(2, robbers.defenseUnits.Count);
            // Returns at once to the map so the blocked wagon can be clicked next.
            GameController.instance.ViewBackInstant();
            Assert.True(GameFixture.Until(() => Settled() && map.isActiveAndEnabled));

            // the blocked wagon leads to its roadblock
            icon.OnClick();
            var roadblock = GameFixture.Page<TransportDetailsPage>("transportDetails");
            Assert.True(GameFixture.Until(() => roadblock.isActiveAndEnabled));
            Assert.Equal("6", roadblock._txtUnitNum.text);
            // The roadblock page shows the money reward for this sector.
            Assert.Equal("90", roadblock.money.value.text);
            roadblock.OnStartBattleClick();
            Assert.True(GameFixture.Until(() => Settled() && Controllers.transport.battleController.battleStart.isActiveAndEnabled));

            // Leaves the roadblock battle, then restores the fixture's transports and sectors that
            // this test replaced.
            BackToTown();
            var world = Data("map");
            SetModels(_game, new JObject { ["map"] = new JObject {
                ["transports"] = world["transports"], ["outpostSectors"] = world["outpostSectors"], ["transportSectors"] = world["transportSectors"] } }.ToString());
        }

        /// <summary>
        /// A user record, marked by its "$type" key, used as the member who registered the group.
        /// </summary>
        private const string DUSTY = "{\"$type\": \"user\", \"userID\": 1001, \"name\": \"Dusty\", \"image\": \"0.1.2.3.4.5.0.0.0\", \"rank\": 3}";

        [Fact]
        public void GroupWarCountdownLeadsToTheRegistrationAndTheGroupRegistersAndUnregisters()
        {
            var countdown = GameController.instance.groupWarCountdown;
            Assert.True(countdown.isActiveAndEnabled);
            // The fixture's war starts more than an hour ahead, and the icon for a registered
            // group is hidden.
            Assert.StartsWith("01h ", countdown.countdown.text);
            Assert.False(countdown.logo.gameObject.activeSelf);

            countdown.OnClick();
            var page = GameFixture.Page<GroupWarRegistrationPage>("groupWarRegistration");
            Assert.True(GameFixture.Until(() => Settled() && page.isActiveAndEnabled && Controllers.map.isActiveAndEnabled));
            Assert.True(page.registerButton.gameObject.activeSelf);
            Assert.False(page.unregisterButton.gameObject.activeSelf);

            // a group of two cannot register
            SetModels(_game, "{\"group\": {\"numMembers\": 2}}");
            // With two members, the register button hides as soon as the models change; the
            // handler is then called directly to check its own member check.
            Assert.False(page.registerButton.gameObject.activeSelf);
            page.OnRegisterClick();
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf));
            Assert.Equal("A group war needs at least 3 members.", App.instance.dialog.message.text);
            Confirm();
            SetModels(_game, "{\"group\": {\"numMembers\": 3}}");

            // The registration answer names the member and a time one minute ago; it must be
            // queued before the click sends registerForGroupWar.
            _game.server.Post("models", "{\"group\": {\"groupWarRegistration\": {\"member\": " + DUSTY + ", \"dt\": \"" + At(-60) + "\"}}}");
            page.OnRegisterClick();
            _game.AwaitRequest("registerForGroupWar");
            Assert.True(GameFixture.Until(() => page.unregisterButton.gameObject.activeSelf));
            Assert.False(page.registerButton.gameObject.activeSelf);
            Assert.Contains("Dusty", page.regText.text);
            Assert.True(page.regText.gameObject.activeInHierarchy);
            // A registered group shows the logo on the countdown icon.
            Assert.True(countdown.logo.gameObject.activeSelf);

            // A null registration is the answer that clears the registration.
            _game.server.Post("models", "{\"group\": {\"groupWarRegistration\": null}}");
            page.OnUnregisterClick();
            _game.AwaitRequest("unregisterFromGroupWar");
            Assert.True(GameFixture.Until(() => page.registerButton.gameObject.activeSelf));
            Assert.False(page.regText.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Builds a user record that belongs to `group`, with group rank 2.
        /// </summary>
        private static JObject Member(int userID, string name, JObject group) => new JObject {
            ["$type"] = "user", ["userID"] = userID, ["name"] = name, ["image"] = "0.1.2.3.4.5.0.0.0", ["rank"] = 3, ["group"] = group, ["groupRank"] = 2 };

        /// <summary>
        /// Builds a group record with three members, the smallest size the registration check above
        /// accepts.
        /// </summary>
        private static JObject Group(int groupID, string name, string tag) => new JObject {
            ["$type"] = "group", ["groupID"] = groupID, ["name"] = name, ["tag"] = tag, ["image"] = "1.2.3", ["bossName"] = "", ["numMembers"] = 3 };

        [Fact]
        public void RunningGroupWarShowsStandingsSectorsByOwnerAndItsSectorBattle()
        {
            var riders = Group(501, "Iron Riders", "IRR");
            var lords = Group(502, "Dust Lords", "DLT");
            // Owners by sector index: two members of the first group, the second group's member
            // twice, then six NPC sectors, which makes ten sectors.
            var owners = new JToken[] { Member(1001, "Dusty", riders), Member(1002, "Mabel", riders), Member(2001, "Rattler", lords), Member(2001, "Rattler", lords) }
                .Concat(Enumerable.Repeat(new JObject { ["$type"] = "npc", ["faction"] = "wildBunchGang" }, 6)).ToArray();
            // Sector IDs run from 200 to 209, and points are ten times the index. Only index 3
            // (sector 203) has a battle ending in five minutes.
            var sectors = new JArray(owners.Select((owner, i) => new JObject {
                ["sectorID"] = 200 + i, ["owner"] = owner, ["skin"] = "default", ["points"] = 10 * i, ["dtConquer"] = At(-900),
                ["units"] = new JObject { ["trooper2"] = 6, ["gunner"] = 4 }, ["positions"] = new JObject { ["trooper2"] = 0, ["gunner"] = 1 },
                ["dtBattleEnd"] = i == 3 ? At(300) : null }));
            // A war that started half an hour ago stands at 120 to 90. activeBattles holds a
            // running battle on sector 203, the same sector as index 3.
            SetModels(_game, new JObject {
                ["group"] = new JObject { ["groupWar"] = new JObject {
                    ["warID"] = 32, ["dtStart"] = At(-1800), ["opponent"] = lords, ["points"] = 120, ["opponentPoints"] = 90, ["sectors"] = sectors } },
                ["map"] = new JObject { ["activeBattles"] = new JObject { ["203"] = new JObject { ["sectorID"] = 203, ["battleID"] = 9005, ["dtEnd"] = At(300) } } },
            }.ToString());

            // the standings replace the countdown; they open the war's details while it runs
            var standings = GameController.instance.groupWarStandings;
            Assert.True(standings.isActiveAndEnabled);
            Assert.False(GameController.instance.groupWarCountdown.isActiveAndEnabled);
            // The standings show each group's tag in brackets and its points.
            Assert.Equal(new[] { "[IRR]", "120", "[DLT]", "90" }, new[] { standings.myName, standings.myPoints, standings.opponentName, standings.opponentPoints }.Select(t => t.text));
            var info = Data("results/getGroupWarInfo");
            // A null dtEnd makes the fixture's war info describe a war still running, under the ID
            // the standings ask for.
            info["warInfo"]["warID"] = 32;
            info["warInfo"]["dtEnd"] = null;
            _game.server.Post("next", new JObject { ["action"] = "getGroupWarInfo", ["result"] = info }.ToString());
            standings.OnClick();
            Assert.Equal(32, (int)_game.AwaitRequest("getGroupWarInfo")["warID"]);
            var result = GameFixture.Page<GroupWarResult>("groupWarResult");
            Assert.True(GameFixture.Until(() => result.isActiveAndEnabled && result.details.isActiveAndEnabled));
            // While the war runs, the result page opens on its details, and the overview tab is
            // hidden.
            Assert.False(result.overviewTab.gameObject.activeSelf);
            Fullscreen.Hide();

            // the group war region shows the sectors by owner
            var map = Controllers.map;
            GameController.instance.ToggleMap();
            Assert.True(GameFixture.Until(() => Settled() && map.isActiveAndEnabled));
            // Pans from the map's default state to the group war region; the stack is replaced,
            // not extended.
            Transitions.PanReplace(new MapController.GroupWarState());
            var region = map.groupWarRegion;
            Assert.True(GameFixture.Until(() => Settled() && region.sectors[0].gameObject.activeSelf));
            // Expected colors for the first five sectors: own, own group's, opponent's, the one
            // under battle (index 3), and a free NPC sector.
            Assert.Equal(new[] { MapColors.conqueredByMe, MapColors.conqueredByGroup, MapColors.conqueredByOpponent, MapColors.battledSector, MapColors.freeSector },
                region.sectors.Take(5).Select(sector => sector.mesh.materials[0].color));

            // a sector under attack by another tells so; a free one opens its details and battle
            var tap = typeof(MapController).GetMethod("ShowGroupWarSectorDetails", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(int) }, null);
            // Index 3 has a running battle, so the tap shows a dialog instead of the details.
            tap.Invoke(map, new object[] { 3 });
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf));
            Assert.Equal("This sector is under attack.", App.instance.dialog.message.text);
            Confirm();
            tap.Invoke(map, new object[] { 2 });
            var details = GameFixture.Page<GroupWarSectorDetailsPage>("groupWarSectorDetails");
            Assert.True(GameFixture.Until(() => details.isActiveAndEnabled));
            Assert.Equal("Rattler", details.owner.text);
            // Six troopers plus four gunners make ten units.
            Assert.Equal("10", details.unitCount.text);
            Assert.True(details.startBattle.gameObject.activeSelf);
            details.OnStartBattleClick();
            var ground = Controllers.groupWar.battleController;
            Assert.True(GameFixture.Until(() => Settled() && ground.battleStart.isActiveAndEnabled));
            Assert.Equal("Rattler", ground.battleStart.opponentNamePlate.username.text);

            BackToTown();
            // Clearing the war brings the countdown back, which later tests expect.
            SetModels(_game, "{\"group\": {\"groupWar\": null}, \"map\": {\"activeBattles\": {}}}");
            Assert.True(GameController.instance.groupWarCountdown.isActiveAndEnabled);
        }

        [Fact]
        public void GroupWarHistoryListsTheWarsByLocalDayAndOpensTheirResult()
        {
            // in a zone 9 hours ahead of UTC a war from 8 to 10 in the morning starts the day before in UTC
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // On Unix-like systems .NET reads TZ, and clearing the cached zone data makes the new
            // zone take effect.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // Three days ago at 08:00 local time is 23:00 UTC on the day before, so a UTC date
                // would land on the wrong day.
                var start = DateTime.Today.AddDays(-3).AddHours(8);
                var end = start.AddHours(2);
                var wars = Data("results/getGroupWars");
                wars["groupWars"][0]["dtStart"] = start.ToUniversalTime().ToString("o");
                wars["groupWars"][0]["dtEnd"] = end.ToUniversalTime().ToString("o");
                _game.server.Post("next", new JObject { ["action"] = "getGroupWars", ["result"] = wars }.ToString());

                Fullscreen.Show("group");
                var group = GameFixture.Page<GroupPagesController>("group");
                Assert.True(GameFixture.Until(() => group.myGroupPage.isActiveAndEnabled));
                group.myGroupPage.OnShowWarsClick();
                var page = group.myGroupPage.gwPage;
                Assert.True(GameFixture.Until(() => page.listScroller.isActiveAndEnabled));
                _game.AwaitRequest("getGroupWars");
                // Totals, wins and losses come from the fixture's getGroupWars answer.
                Assert.Equal(new[] { "4", "3", "1" }, new[] { page.gwTotal, page.gwWon, page.gwLost }.Select(t => t.text));
                var entries = page.listScroller.GetComponentsInChildren<GroupWarListEntry>();
                Assert.Equal(new[] { "Dust Lords", "Gold Diggers" }, entries.Select(e => e.opponentName.text));
                Assert.Equal(new[] { "620 : 380", "200 : 450" }, entries.Select(e => e.score.text));
                Assert.Equal(new[] { "Victory", "Defeat" }, entries.Select(e => e.resultText.text));
                // The time reads as the local start in natural form, then the local end in short
                // time format.
                Assert.Equal(drataVio.core.Utilities.GetNaturalTime(start) + " - " + end.ToString("t"), entries[0].time.text);

                entries[0].OnClick();
                // Clicking an entry requests that war's info under its ID from the fixture data.
                Assert.Equal(31, (int)_game.AwaitRequest("getGroupWarInfo")["warID"]);
                var result = GameFixture.Page<GroupWarResult>("groupWarResult");
                Assert.True(GameFixture.Until(() => result.isActiveAndEnabled && result.overview.isActiveAndEnabled));
                Assert.Equal("Dust Lords", result.overview.opponentName.text);
                Assert.Equal("Dusty", result.overview.mostPoints.playerName.text);
                Assert.Equal("Rattler", result.overview.mostOps.playerName.text);
            }
            finally
            {
                // The finally block restores the default zone even if an assertion failed, so
                // later tests do not run in the changed zone.
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
