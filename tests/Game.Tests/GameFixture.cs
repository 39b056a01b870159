using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using example;
using prefabs;

namespace Game.Tests
{
    // The game started once, as the example starts it, on the server stand-in; the tests of the "game"
    // collection share it and run one after another.
    public sealed class GameFixture : IDisposable
    {
        public readonly ServerStandIn server;
        public readonly string[] startTexts;
        public readonly string startFullscreen;
        private readonly string _data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _data);
            server = new ServerStandIn();
            // unread news and battles, for the start's branches
            server.Post("models", "{\"user\": {\"numUnreadNews\": 1, \"numUnreadBattles\": 1}}");
            Scenes.Register();
            EngineHost.LoadScene(Scenes.BOOT);
            if (!EngineHost.RunUntil(() => Scenes.TownShown() && Requests("markBattlesRead").Any(), 30f))
                throw new InvalidOperationException("the game did not start");
            startTexts = Texts();
            startFullscreen = Scenes.FULLSCREEN_PAGES.Select(p => p.tag).FirstOrDefault(tag => Page<FullscreenWindow>(tag).gameObject.activeInHierarchy);
            Fullscreen.Hide();
            Feedback.Next();
            Frames(0.2f);
        }

        // The requests that reached the server for that action, their fields.
        public List<JObject> Requests(string action) =>
            JArray.Parse(server.Get("requests")).Cast<JObject>().Where(r => (string)r["action"] == action)
                .Select(r => (JObject)r["fields"]).ToList();

        public void ClearRequests() => server.Delete("requests");

        public JObject AwaitRequest(string action)
        {
            Assert.True(EngineHost.RunUntil(() => Requests(action).Any()), action + " did not reach the server");
            return Requests(action).Last();
        }

        public static bool Until(Func<bool> done, float seconds = 10f) => EngineHost.RunUntil(done, seconds);

        // Frames for that much real time, so answers on the way arrive.
        public static void Frames(float seconds = 0.3f)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            EngineHost.RunUntil(() => DateTime.UtcNow >= end, seconds + 1);
        }

        public static string[] Texts() => EngineHost.ActiveTexts().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();

        public static bool Shows(string text) => Texts().Any(t => t.Contains(text));

        // A page of the Window or the Fullscreen overlay, by tag.
        public static T Page<T>(string tag) where T : Component =>
            Scenes.window.GetComponentsInChildren<T>(true).Concat(Scenes.fullscreen.GetComponentsInChildren<T>(true)).First(p => p.tag == tag);

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(_data, true);
        }
    }

    [CollectionDefinition("game")]
    public sealed class GameCollection : ICollectionFixture<GameFixture> { }
}
