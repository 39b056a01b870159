using System.Linq;
using UnityEngine;
using Xunit;
using drataVio;
using drataVio.models;

namespace Game.Tests
{
    // Job 1: the start, from App.Awake/Start to the town with its HUD.
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture _game;

        public StartTests(GameFixture game) { _game = game; }

        [Fact]
        public void StartShowsTownAndHudFromServerAndHandlesUnreadNewsAndBattles()
        {
            var init = _game.Requests("initApp").First();
            Assert.False(string.IsNullOrEmpty((string)init["socketID"]));
            Assert.False(App.instance.sceneController.loadingScreen.gameObject.activeSelf);
            // money 1200, energy 100 %, coins 250 in the server's data
            Assert.Contains("1.20k", _game.startTexts);
            Assert.Contains("100%", _game.startTexts);
            Assert.Contains("250", _game.startTexts);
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
            var i18n = Localization.TryReadFromFile();
            Assert.Equal(Models.i18n.version, i18n.version);
            Assert.Equal(Models.i18n.Get("errServerGeneral"), i18n.Get("errServerGeneral"));
        }
    }
}
