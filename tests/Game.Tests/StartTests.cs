/*
 * Checks the game's start against the shared fixture, which records what its own start sent and
 * showed. The first test reads the recorded initApp request, the HUD texts, the fullscreen page
 * and the news and battle-report requests. The second compares the constants and texts saved on
 * disk with the models loaded now. The third runs a separate start: it loads this assembly again
 * in its own load context with a changed data path, calls a static method there against its own
 * server, and then restores the environment and deletes the extra data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;
using drataVio;
using drataVio.models;
using example;
using prefabs;

namespace Game.Tests
{
    // Job 1: the start, from App.Awake/Start to the town with its HUD.
    [Collection("game")]
    public class StartTests
    {
        /// <summary>
        /// Shared by every class in the "game" collection, so these tests see the state left by the
        /// fixture's start and by earlier tests.
        /// </summary>
        private readonly GameFixture _game;

        public StartTests(GameFixture game) { _game = game; }

        [Fact]
        public void StartShowsTownAndHudFromServerAndHandlesUnreadNewsAndBattles()
        {
            // First() throws if no initApp request was recorded, so a start that never reached the
            // server fails here.
            var init = _game.Requests("initApp").First();
            // The cast gives null for a missing field, which IsNullOrEmpty rejects as well.
            Assert.False(string.IsNullOrEmpty((string)init["socketID"]));
            // The start must have finished, so the loading screen is hidden.
            Assert.False(App.instance.sceneController.loadingScreen.gameObject.activeSelf);
            // money 1200, energy 100 %, coins 250 in the server's data
            Assert.Contains("1.20k", _game.startTexts);
            Assert.Contains("100%", _game.startTexts);
            Assert.Contains("250", _game.startTexts);
            // At start, unread news opened the news page as the fullscreen page.
            Assert.Equal("news", _game.startFullscreen);
            Assert.NotEmpty(_game.Requests("getNewsData"));
            Assert.NotEmpty(_game.Requests("markBattlesRead"));
            Assert.Contains(Models.i18n.Get("feedback.battleReports.unread"), _game.startTexts);
        }

        [Fact]
        public void StartKeepsConstantsAndTextsForTheNextStart()
        {
            // what the next start's App.Awake reads before the server answers
            Assert.Equal(Models.con.version, Constants.TryReadFromFile().version);
            // Read from the file, as the next start reads it, and compared with the texts loaded
            // now by version and by one sample key.
            var i18n = Localization.TryReadFromFile();
            Assert.Equal(Models.i18n.version, i18n.version);
            Assert.Equal(Models.i18n.Get("errServerGeneral"), i18n.Get("errServerGeneral"));
        }

        // A start of its own: this assembly loaded again with the engine, the game and the host, so that their
        // statics begin afresh.
        private sealed class FreshStart : AssemblyLoadContext
        {
            /// <summary>
            /// Only assemblies with these names are loaded again from the test output folder.
            /// Returning null for any other name makes the runtime take it from the default
            /// context, so framework and library types stay shared.
            /// </summary>
            private static readonly string[] OWN = { "Game", "Stubs", "Example", "Game.Tests" };

            protected override Assembly Load(AssemblyName name) =>
                OWN.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        [Fact]
        public void StartWithAnActivePinShowsEnterPinAndItsPinAddsTheDevice()
        {
            // Both variables are saved so the finally block can put them back. The server URL is
            // restored too, so any change made during the separate start is undone.
            var data = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            // The separate start writes its saved files to a folder of its own and does not touch
            // the shared game's data.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data + "-fresh");
            try
            {
                // The type is looked up again in the new context, so the method runs against fresh
                // statics. A failing assert inside reaches xUnit wrapped in a
                // TargetInvocationException.
                new FreshStart().LoadFromAssemblyPath(typeof(StartTests).Assembly.Location)
                    .GetType(typeof(StartTests).FullName).GetMethod(nameof(StartWithActivePin), BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
                // Deleted so the next run begins with no saved files from this start.
                if (Directory.Exists(data + "-fresh")) Directory.Delete(data + "-fresh", true);
            }
        }

        // Runs in the fresh start's load context, on a server stand-in of its own.
        private static void StartWithActivePin()
        {
            // The server is disposed at the end of the using block, even when an assert fails.
            using (var server = new ServerStandIn())
            {
                // Queues the answer that initApp will get, reporting an active pin along with a
                // device token.
                server.Post("next", "{\"action\": \"initApp\", \"result\": {\"hasActivePin\": true, \"token\": \"stand-in-device-token\"}}");
                Scenes.Register();
                EngineHost.LoadScene(Scenes.BOOT);
                // Waits until both the town and the enter-pin page are shown, with a limit of 30f.
                Assert.True(EngineHost.RunUntil(() => Scenes.TownShown() && GameFixture.Page<EnterPin>("enterPin").isActiveAndEnabled, 30f));
                var page = GameFixture.Page<EnterPin>("enterPin");
                page.pinInput.text = "1234";
                // Called by hand after the text is set, so the page takes in the pin before
                // submit.
                page.OnPinValueChanged();
                page.OnSubmitClick();
                Assert.True(EngineHost.RunUntil(() => !page.gameObject.activeSelf));
                // The server's record of requests must contain the pin field as JSON.
                Assert.Contains("\"pin\":\"1234\"", server.Get("requests"));
            }
        }
    }
}
