using System.Linq;
using UnityEngine;
using Xunit;
using drataVio;
using drataVio.core.actions;
using drataVio.models;

namespace Game.Tests
{
    // Job 2: an action's round trip through Request and SocketConnection, and what each kind of answer leads to.
    [Collection("game")]
    public class RoundTripTests
    {
        private readonly GameFixture _game;

        public RoundTripTests(GameFixture game) { _game = game; }

        /// <summary>
        /// Runs a CheckNameExists with a fresh ActionButton and waits up to 5 s for its success
        /// callback. If no answer arrives in that time, the result stays null and the caller gets
        /// null.
        /// </summary>
        private CheckNameExists.CheckNameExistsResult Check(string name)
        {
            CheckNameExists.CheckNameExistsResult result = null;
            new CheckNameExists(new ActionButton(), name).Run(r => result = r);
            GameFixture.Until(() => result != null, 5f);
            return result;
        }

        /// <summary>
        /// Scripts the server's next answer. The JSON names the action and sets fields such as
        /// statusCode, msg, raw, httpStatus or delayMs, which the tests below use to pick the kind
        /// of answer.
        /// </summary>
        private static void Next(GameFixture game, string json) => game.server.Post("next", json);

        [Fact]
        public void ErrorAnswersOpenTheDialogAndItHidesWhenConfirmed()
        {
            var dialog = App.instance.dialog;
            // Status code 2 is the general server error, so the dialog shows the localized
            // errServerGeneral text instead of any server message.
            Next(_game, "{\"action\": \"checkNameExists\", \"statusCode\": 2}");
            Check("error");
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            Assert.Equal(Models.i18n.Get("errServerGeneral"), dialog.message.text);

            // The dialog's first button confirms it. The test waits for it to hide before
            // scripting the next error.
            dialog.btn1.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !dialog.gameObject.activeSelf));

            // a feedback error shows the server's message
            Next(_game, "{\"action\": \"checkNameExists\", \"statusCode\": 4, \"msg\": \"Name taken\"}");
            Check("feedback");
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf && dialog.message.text == "Name taken"));
            dialog.btn1.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !dialog.gameObject.activeSelf));
        }

        [Fact]
        public void BlockedAndUpdateAnswersShowTheirScreens()
        {
            // Status code 16 brings up the userBlocked screen. The test hides that screen by hand,
            // because the shared App keeps it open for later tests otherwise.
            Next(_game, "{\"action\": \"checkNameExists\", \"statusCode\": 16}");
            Check("blocked");
            Assert.True(GameFixture.Until(() => App.instance.userBlocked.gameObject.activeSelf));
            App.instance.userBlocked.gameObject.SetActive(false);

            // Status code 8 brings up the update warning instead.
            Next(_game, "{\"action\": \"checkNameExists\", \"statusCode\": 8}");
            Check("update");
            Assert.True(GameFixture.Until(() => App.instance.updateWarning.gameObject.activeSelf));
            App.instance.updateWarning.gameObject.SetActive(false);
        }

        [Fact]
        public void GetAnswersAreCachedAndRevalidated()
        {
            // getRanking stays fresh for 60 s: the second request is answered from the cache
            _game.ClearRequests();
            // Counts success callbacks. The second GetRanking may answer from the cache without
            // any request, so the count is what proves an answer came.
            int answers = 0;
            new GetRanking(GetRanking.RankingType.BATTLE, false).Run(r => answers++);
            GameFixture.Until(() => answers == 1);
            new GetRanking(GetRanking.RankingType.BATTLE, false).Run(r => answers++);
            Assert.True(GameFixture.Until(() => answers == 2));
            // Only one getRanking reaches the server's request log, so the second answer came from
            // the cache.
            Assert.Single(_game.Requests("getRanking"));

            // checkNameExists is stale at once: asked again with its etag, the server answers 304
            var first = Check("dusty");
            var second = Check("dusty");
            Assert.Equal(first.nameExists, second.nameExists);
            // Reads the server's full request log and keeps only the checkNameExists entries.
            var requests = Newtonsoft.Json.Linq.JArray.Parse(_game.server.Get("requests"))
                .Where(r => (string)r["action"] == "checkNameExists").ToList();
            Assert.Equal(2, requests.Count);
            // The second request carries the etag from the first answer as if-none-match, which
            // lets the server reply 304.
            Assert.NotNull(requests[1]["headers"]["if-none-match"]);
        }

        [Fact]
        public void UndecodableAnswerIsReportedToTheServer()
        {
            // The scripted body is not JSON, so decoding fails and the failure handler runs
            // instead of the success handler.
            Next(_game, "{\"action\": \"checkNameExists\", \"raw\": \"<html>not json\"}");
            int failed = 0, ended = 0;
            new CheckNameExists(new ActionButton(), "raw").Run(r => { }, r => failed++);
            // Waits for the client's error report, which carries the error source and the raw body
            // that could not be decoded.
            var report = _game.AwaitRequest("reportClientError");
            Assert.Equal(1, failed);
            Assert.Equal("Action.OnJsonError", (string)report["error"]);
            Assert.Contains("<html>not json", (string)report["raw data"]);
            // The decode failure also opens the dialog. The test confirms it so later steps and
            // tests start without it.
            App.instance.dialog.btn1.onClick.Invoke();
            GameFixture.Until(() => !App.instance.dialog.gameObject.activeSelf);

            // a failed transport ends the action too: its caller and the end event learn of it
            System.Action end = () => ended++;
            // OnEndAction is a static event. The handler is removed at the end of the test so its
            // counting does not carry into other tests.
            AbstractAction.OnEndAction += end;
            // An HTTP 500 status makes the transport fail, which ends the action through the
            // failure handler and the end event.
            Next(_game, "{\"action\": \"checkNameExists\", \"httpStatus\": 500}");
            new CheckNameExists(new ActionButton(), "down").Run(r => { }, r => failed++);
            Assert.True(GameFixture.Until(() => failed == 2 && ended > 0));
            AbstractAction.OnEndAction -= end;
        }

        [Fact]
        public void SlowRequestShowsTheNetworkStatusUntilItsAnswer()
        {
            // Looks among the App's children, inactive ones included, and falls back to a
            // scene-wide search.
            var status = App.instance.GetComponentInChildren<NetworkStatus>(true) ?? Object.FindObjectOfType<NetworkStatus>();
            Next(_game, "{\"action\": \"checkNameExists\", \"delayMs\": 1500}");
            CheckNameExists.CheckNameExistsResult result = null;
            new CheckNameExists(new ActionButton(), "slow").Run(r => result = r);
            // Advances engine time by 2.5 s, then one more frame, before checking that the
            // slow-connection indicator is showing. It should hide again once the delayed answer
            // arrives.
            EngineHost.Frame(2.5f);
            EngineHost.Frame();
            Assert.True(status.slowConnection.activeSelf);
            Assert.True(GameFixture.Until(() => result != null));
            Assert.True(GameFixture.Until(() => !status.slowConnection.activeSelf));
        }
    }
}
