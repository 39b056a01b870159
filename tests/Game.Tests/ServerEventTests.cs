/*
 * These tests push two server events at once and check that the feedback queue shows them as
 * popups one at a time. Only the first popup is in the container until Feedback.Next dismisses it.
 * After that the second popup appears, and once it is dismissed the container is empty.
 */
using UnityEngine;
using Xunit;
using drataVio;
using drataVio.models;
using prefabs;

namespace Game.Tests
{
    // Job 3: server events, pushed or carried in an answer, shown one at a time by the feedback queue.
    [Collection("game")]
    public class ServerEventTests
    {
        private readonly GameFixture _game;

        public ServerEventTests(GameFixture game) { _game = game; }

        [Fact]
        public void PushedEventsShowAsPopupsOneAfterTheOther()
        {
            // The push endpoint takes an array of events typed by $type. Here a rank-up to rank 4
            // is followed by a unit unlock.
            _game.server.Post("push", "[{\"$type\": \"rankUpEvent\", \"newRank\": 4}, {\"$type\": \"unlockUnitEvent\", \"unitType\": \"recon\"}]");
            // Builds the expected header the way the popup does: the localized rank_4 name is
            // filled into the rank.header template.
            var rankUp = Models.i18n.Get("rankUp.header", "rank", Models.i18n.Get("rank_4"));
            Assert.True(GameFixture.Until(() => GameFixture.Shows(rankUp)));
            // Exactly one feedback is in the container, so the unlock event waits in the queue.
            Assert.Single(App.instance.feedback.container.GetComponentsInChildren<AbstractFeedback>());

            Feedback.Next();
            Assert.True(GameFixture.Until(() => App.instance.feedback.container.GetComponentInChildren<UnlockUnitFeedback>() != null
                && !GameFixture.Shows(rankUp)));

            Feedback.Next();
            // After the last event is dismissed, nothing is left in the container.
            Assert.True(GameFixture.Until(() => App.instance.feedback.container.GetComponentsInChildren<AbstractFeedback>().Length == 0));
        }
    }
}
