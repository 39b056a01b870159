using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using drataVio;
using drataVio.models;
using example;
using prefabs;

namespace Game.Tests
{
    // Jobs 16, 18, 19, 20: group, messaging, chat and news.
    [Collection("game")]
    public class CommunityTests
    {
        private readonly GameFixture _game;

        public CommunityTests(GameFixture game) { _game = game; }

        private static Dialog Dialog => App.instance.dialog;

        // Clicks a dialog button and waits until the dialog has faded out.
        private static void Answer(Button button)
        {
            button.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !Dialog.gameObject.activeSelf));
        }

        private static T[] Shown<T>(Component root) where T : Component => root.GetComponentsInChildren<T>();

        [Fact]
        public void MessagesShowThreadsAThreadReplyIgnoreAndCompose()
        {
            _game.ClearRequests();
            Window.Show("messages");
            Assert.Equal("user", (string)_game.AwaitRequest("getThreads")["readAs"]);
            Assert.True(GameFixture.Until(() => GameFixture.Shows("Ready for the raid tonight?")));

            // a thread, and a reply to it
            var item = Shown<ThreadItem>(Scenes.window).First();
            item.OnThreadItemClick();
            Assert.Equal("1", (string)_game.AwaitRequest("getThread")["threadID"]);
            Assert.True(GameFixture.Until(() => GameFixture.Shows("Anyone up for a ride?")));
            var thread = Shown<ViewThreadPage>(Scenes.window).Single();
            thread.replyInput.text = "Count me in.";
            thread.OnReplyValueChanged();
            thread.OnReplyButtonClick();
            var reply = _game.AwaitRequest("sendReply");
            Assert.Equal("Count me in.", (string)reply["message"]);
            Assert.Equal("user", (string)reply["replyAs"]);
            Assert.True(GameFixture.Until(() => thread.GetComponentsInChildren<ThreadPost>().Length == 3 && thread.replyInput.text == ""));

            item.OnIgnoreClick();
            Assert.Equal("1", (string)_game.AwaitRequest("setIgnoreThread")["ignoreThread"]);
            Assert.True(GameFixture.Until(() => item.unignoreThread.gameObject.activeSelf && !item.ignoreThread.gameObject.activeSelf));

            // compose: the tab, a suggested recipient, the message
            Scenes.window.tabs.GetComponentsInChildren<TabButton>().Last().GetComponent<Button>().onClick.Invoke();
            var compose = Shown<ComposeMessagePage>(Scenes.window).Single();
            compose.searchInput.text = "Ma";
            compose.OnStartSearchClick();
            Assert.Equal("Ma", (string)_game.AwaitRequest("getSuggestions")["name"]);
            Assert.True(GameFixture.Until(() => compose.choiceContainer.activeSelf));
            compose.choiceContainer.GetComponentsInChildren<RecipientItem>().First(r => r.recipientName.text == "Mabel")
                .GetComponent<Button>().onClick.Invoke();
            compose.message.text = "Saddle up.";
            compose.OnMessageValueChanged();
            Assert.True(compose.submitButton.interactable);
            compose.OnSendMessageClick();
            var sent = _game.AwaitRequest("sendMessage");
            Assert.Equal("[{\"id\":1002,\"type\":\"user\"}]", (string)sent["recipients"]);
            Assert.Equal("Saddle up.", (string)sent["message"]);
            Assert.True(GameFixture.Until(() => GameFixture.Page<ViewThreadsPage>("messages.user").isActiveAndEnabled && !compose.gameObject.activeSelf));
            Window.Hide();
        }

        [Fact]
        public void ThreadListAsksForTheNextPageAtItsEnd()
        {
            var page = Enumerable.Range(100, 50).Select(i => new JObject {
                ["threadID"] = i, ["dt"] = "2026-01-01T00:00:00Z", ["messageID"] = i, ["message"] = "Post " + i, ["status"] = "read",
                ["writer"] = new JObject { ["$type"] = "admin" }, ["participants"] = new JArray() });
            _game.server.Post("next", new JObject { ["action"] = "getThreads", ["result"] = new JObject { ["threads"] = new JArray(page) } }.ToString());
            _game.ClearRequests();
            Window.Show("messages");
            Assert.True(GameFixture.Until(() => _game.Requests("getThreads").Count == 2));
            Assert.Equal("50", (string)_game.Requests("getThreads")[1]["offset"]);
            Assert.True(GameFixture.Until(() => Shown<ThreadItem>(Scenes.window).Length == 53));
            GameFixture.Frames(0.3f);
            Assert.Equal(2, _game.Requests("getThreads").Count);
            Window.Hide();
        }

        [Fact]
        public void ThreadOfAnNpcWriterIsListedAndShown()
        {
            Window.Show("messages");
            Assert.True(GameFixture.Until(() => GameFixture.Shows("Your cattle look tasty, Dusty.")));
            var item = Shown<ThreadItem>(Scenes.window).Single(i => i.messageStub.text == "Your cattle look tasty, Dusty.");
            Assert.Equal(Models.i18n.Get("npc"), item.writerName.text);

            _game.server.Post("next", "{\"action\": \"getThread\", \"result\": {\"thread\": [{\"messageID\": 9, \"dt\": \"2026-01-01T00:00:00Z\", "
                + "\"message\": \"Your cattle look tasty, Dusty.\", \"writer\": {\"$type\": \"npc\", \"faction\": \"wildBunchGang\"}}]}}");
            item.OnThreadItemClick();
            Assert.True(GameFixture.Until(() => Shown<ThreadPost>(Scenes.window).Any(p => p.message.text == "Your cattle look tasty, Dusty.")));
            Window.Hide();
        }
    }
}
