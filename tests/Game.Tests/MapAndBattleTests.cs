using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using battle;
using drataVio;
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
    // Jobs 10 and 11: the map with its regions and sectors, the NPC battle from its start to its play and report, and
    // the battle reports.
    [Collection("game")]
    public class MapAndBattleTests
    {
        private readonly GameFixture _game;

        public MapAndBattleTests(GameFixture game) { _game = game; }

        private static Dialog dialog => App.instance.dialog;

        // Frames of 0.1 s of game time, so a battle plays out faster than real time.
        internal static bool Play(Func<bool> done, int frames = 600)
        {
            for (var i = 0; i < frames && !done(); i++)
            {
                EngineHost.Frame(0.1f);
                Thread.Sleep(1);
            }
            return done();
        }

        internal static void Confirm()
        {
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            dialog.btn1.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !dialog.gameObject.activeSelf));
        }

        // Models changed on the server and fetched by the client, as after the game's own changes.
        internal static void SetModels(GameFixture game, string json)
        {
            game.server.Post("models", json);
            var done = false;
            new Refresh().Run(r => done = true);
            Assert.True(GameFixture.Until(() => done));
        }

        internal static JObject Data(string model) =>
            JObject.Parse(File.ReadAllText(Path.Combine(ServerStandIn.Root, "stubs", "server", "data", model + ".json")));

        // Back to the town as the tests found it: battles left, the map in its default state under the town.
        internal static void BackToTown()
        {
            var game = GameController.instance;
            var history = game._stateHistory;
            Window.HideSilently();
            Fullscreen.Hide();
            Assert.True(GameFixture.Until(() => {
                if (history.Count > 2) game.ViewBackInstant();
                else if (history.Peek() is MapController.DefaultState) game.ToggleMap();
                else if (history.Peek() is MapController.BaseState) Transitions.InstantReplace(new MapController.DefaultState());
                return history.Peek() is TownController.DefaultState && history.Last() is MapController.DefaultState && Scenes.TownShown();
            }));
            GameFixture.Frames(0.1f);
        }

        // The view transitions have ended: no camera pans or screen fades.
        internal static bool Settled() =>
            GameController.instance.views.All(v => !v.GetCamera().IsAnimating() && !v.GetCamera().screenFader.gameObject.activeSelf);

        private static Color Color(RegionController region) => region.region.mesh.material.color;

        [Fact]
        public void MapColoursRegionsByIterationAndOpensTheSectorsOfTheCurrentOne()
        {
            var map = Controllers.map;
            GameController.instance.ToggleMap();
            Assert.True(GameFixture.Until(() => map.isActiveAndEnabled && !Controllers.town.isActiveAndEnabled));
            // the user is at iteration 2: outpost 1 is unlocked, region 2 is the current one, outpost 4 still locked
            var regions = map.regions.ToDictionary(r => r.regionID);
            Assert.Equal(MapColors.conqueredOutpostRegion, Color(regions[1]));
            Assert.Equal(MapColors.currentRegion, Color(regions[2]));
            Assert.Equal(MapColors.defaultRegion, Color(regions[3]));
            Assert.Equal(MapColors.outpostRegion, Color(regions[4]));
            Assert.True(GameFixture.Shows("Target: Coyote Valley"));

            // a tap on the current region pans to its sectors: the first two liberated
            Transitions.PanReplace(new MapController.IterationState(regions[2]));
            Assert.True(GameFixture.Until(() => Settled() && map.sectorDetails.gameObject.activeSelf));
            var sectors = regions[2].sectors;
            Assert.All(sectors, s => Assert.True(s.gameObject.activeSelf));
            Assert.Equal(MapColors.conqueredSector, sectors[1].mesh.materials[0].color);
            Assert.Equal(MapColors.freeSector, sectors[2].mesh.materials[0].color);
            Assert.False(regions[2].region.gameObject.activeSelf);

            // a liberated sector ignores the tap, a free one opens its details with its army and loot
            map.ShowSectorDetails(1);
            Assert.False(Window.IsVisible());
            map.ShowSectorDetails(2);
            var page = GameFixture.Page<SectorDetailsPage>("sectorDetails");
            Assert.True(GameFixture.Until(() => page.isActiveAndEnabled));
            Assert.Equal("16", page.txtUnitNum.text);
            Assert.Equal("240", page.money.value.text);
            Assert.True(page.btnChangeOpponent.interactable);

            // a new opponent for 2 coins: the map the answer carries refreshes the page
            var world = Data("map");
            var changed = (JArray)world["sectors"].DeepClone();
            changed[2]["units"] = new JObject { ["trooper2"] = 9, ["gunner"] = 9 };
            _game.server.Post("models", new JObject { ["map"] = new JObject { ["sectors"] = changed } }.ToString());
            page.OnChangeOpponentClick();
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            Assert.Equal("Find a new opponent for 2 coins?", dialog.message.text);
            Confirm();
            Assert.Equal(2, (int)_game.AwaitRequest("changeOpponent")["sectorID"]);
            Assert.True(GameFixture.Until(() => page.txtUnitNum.text == "18"));

            // the battle starts in the NPC town with the sector's army on its positions
            page.OnStartBattleClick();
            var start = Controllers.npc.battleController.battleStart;
            Assert.True(GameFixture.Until(() => Settled() && start.isActiveAndEnabled && !Window.IsVisible()));
            Assert.Equal(new[] { "gunner", "trooper2" }, Controllers.npc.battleController.defenseUnits.Select(u => u.model.type).OrderBy(t => t));
            Assert.False(start.startButton.interactable);

            BackToTown();
            Assert.Empty(Controllers.npc.battleController.defenseUnits);
            SetModels(_game, new JObject { ["map"] = new JObject { ["sectors"] = world["sectors"] } }.ToString());
        }
    }
}
