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

        private static InfoOverlay Overlay => scene.GameController.instance.infoOverlay;

        private static string Section() => Overlay.questTracker.isActiveAndEnabled ? "tracker" : Overlay.chatDisplay.channel;

        // Clicks the info overlay's switch button until it shows that section: "global", "group" or "tracker".
        private static void SwitchTo(string section)
        {
            for (int i = 0; i < 3 && Section() != section; i++) Overlay.OnSwitchSectionClick();
            Assert.Equal(section, Section());
        }

        private static string ChatMessage(string channel, int id, string text, int userID, string name) =>
            new JObject { ["$type"] = "chatMessageEvent", ["message"] = new JObject {
                ["chatType"] = channel, ["messageID"] = id, ["dt"] = "2026-01-01T12:00:00Z", ["message"] = text,
                ["writer"] = new JObject { ["$type"] = "user", ["userID"] = userID, ["name"] = name, ["image"] = "0.1.2.3.4.5.0.0.0", ["rank"] = 3 } } }.ToString();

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
    
        [Fact]
        public void ChatWindowSendsAMessageAndShowsItWhenTheAnswerBringsItBack()
        {
            var section = Section();
            SwitchTo("group");
            Overlay.chatDisplay.OnOpenChatWindowClick();
            var chat = GameFixture.Page<ChatPage>("chat");
            Assert.True(chat.isActiveAndEnabled);
            Assert.Equal(Models.i18n.Get("chat.channel.group"), Scenes.window.titleText.text);
            Assert.False(chat.sendButton.interactable);

            _game.server.Post("next", "{\"action\": \"sendChatMessage\", \"events\": [" + ChatMessage("group", 7001, "Howdy, riders", 1001, "Dusty") + "]}");
            chat.input.text = "Howdy, riders";
            chat.OnInputValueChanged();
            chat.OnSendClick();
            var sent = _game.AwaitRequest("sendChatMessage");
            Assert.Equal("group", (string)sent["type"]);
            Assert.Equal("Howdy, riders", (string)sent["message"]);
            Assert.True(GameFixture.Until(() => Shown<ChatMessageEntry>(chat).Any(e => e.message.text == "Howdy, riders") && chat.input.text == ""));
            // the overlay shows it too; own messages cannot be reported
            Assert.False(Shown<ChatMessageEntry>(chat).Last().reportButton.gameObject.activeSelf);
            Assert.Contains(Shown<InfoOverlayChatMessage>(Overlay), m => m.msg.text.EndsWith("Howdy, riders"));
            Window.Hide();
            SwitchTo(section);
        }

        [Fact]
        public void PushedGlobalChatMessageShowsAndCanBeReported()
        {
            _game.server.Post("push?room=global", "[" + ChatMessage("global", 7002, "Draw, stranger!", 2001, "Rattler") + "]");
            Window.Show("chat.global");
            var chat = GameFixture.Page<ChatPage>("chat");
            Assert.True(GameFixture.Until(() => Shown<ChatMessageEntry>(chat).Any(e => e.message.text == "Draw, stranger!")));
            var entry = Shown<ChatMessageEntry>(chat).Last(e => e.message.text == "Draw, stranger!");
            Assert.StartsWith("Rattler, ", entry.nameAndDate.text);

            entry.OnReportClick();
            Assert.Equal(Models.i18n.Get("chat.report.text", "name", "Rattler"), Dialog.message.text);
            Dialog.btn1.onClick.Invoke();
            Assert.Equal("7002", (string)_game.AwaitRequest("reportGlobalChatMessage")["messageID"]);
            Assert.True(GameFixture.Until(() => Dialog.gameObject.activeSelf && Dialog.message.text == Models.i18n.Get("chat.report.done")));
            Answer(Dialog.btn1);
            Window.Hide();
        }

        [Fact]
        public void GlobalChatSettingLeavesAndJoinsTheGlobalRoom()
        {
            bool InGlobal() => JArray.Parse(_game.server.Get("sockets")).Any(s => s["rooms"].Any(r => (string)r == "global"));
            void Setting(bool on)
            {
                var settings = JObject.FromObject(Models.user.settings);
                settings["chat_global"] = on;
                _game.server.Post("models", new JObject { ["user"] = new JObject { ["settings"] = settings } }.ToString());
            }
            var section = Section();
            SwitchTo("global");
            Assert.True(InGlobal());

            _game.ClearRequests();
            Setting(false);
            drataVio.models.types.Settings.CHAT_GLOBAL.SetValue(false);
            var off = _game.AwaitRequest("modifyUser");
            Assert.Equal("chat_global", (string)off["field"]);
            Assert.Equal("0", (string)off["value"]);
            Assert.True(GameFixture.Until(() => !InGlobal() && Overlay.inactivePane.activeSelf));

            // the overlay's join button turns it on again
            _game.ClearRequests();
            Setting(true);
            Overlay.OnJoinGlobalClick();
            Assert.Equal("1", (string)_game.AwaitRequest("modifyUser")["value"]);
            Assert.True(GameFixture.Until(() => InGlobal() && !Overlay.inactivePane.activeSelf));
            SwitchTo(section);
        }
    
        [Fact]
        public void NewsShowTheServersNewsWithItsImageAndMarkThemRead()
        {
            _game.ClearRequests();
            Fullscreen.Show("news");
            _game.AwaitRequest("getNewsData");
            _game.AwaitRequest("markNewsRead");
            var news = GameFixture.Page<NewsPageController>("news");
            Assert.True(GameFixture.Until(() => news.newsContainer.activeSelf && !news.newsDummy.activeSelf));
            Assert.Equal("Spring on the frontier", news.newsHeader.text);
            Assert.Contains(news.newsContent.GetComponentsInChildren<Text>(), t => t.text.Contains("The <b>spring update</b> is here"));
            Assert.Contains("Rattler", GameFixture.Texts());
            // the image is the stand-in's 64x32 file, shown at its own height in the wider slot
            var image = news.newsContent.GetComponentInChildren<NewsImage>();
            Assert.True(GameFixture.Until(() => image.img.sprite != null && image.img.sprite.texture.width == 64));
            Assert.Equal(32, image.img.sprite.texture.height);
            Assert.Equal(32, image.layoutElement.preferredHeight);
            Fullscreen.Hide();
        }

        [Fact]
        public void NewsHtmlBecomesRichTextAndLinkedImages()
        {
            var result = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "results", "getNewsData.json")));
            result["news"] = new JObject { ["title"] = "Rich", ["dt"] = "2026-02-01T00:00:00Z", ["message"] =
                "<p><span style=\"color: #ff0000;\">Red</span> and <span style=\"font-size: large;\">big</span> <em>news</em></p>"
                + "<ol><li>One</li><li>Two</li></ol><ul><li>Dot</li></ul><p>Line<br>break</p>"
                + "<p><a href=\"{{base}}/files/news.png\"><img src=\"{{base}}/files/news.png\" width=\"64\" height=\"32\"></a></p>" };
            _game.server.Post("next", new JObject { ["action"] = "getNewsData", ["result"] = result }.ToString());
            Fullscreen.Show("news");
            var news = GameFixture.Page<NewsPageController>("news");
            Assert.True(GameFixture.Until(() => news.newsHeader.text == "Rich"));
            // text before the image, in document order; whitespace between tags is dropped
            Assert.Equal("\n<color=#ff0000>Red</color> and <size=35>big</size><i>news</i>\n  1. One\n  2. Two\n  - Dot\nLine\nbreak\n",
                news.newsContent.GetComponentsInChildren<Text>().First().text);
            var link = news.newsContent.GetComponentInChildren<NewsImage>().GetComponent<Button>();
            link.onClick.Invoke();
            Assert.EndsWith("/files/news.png", EngineHost.LastOpenedUrl);
            Fullscreen.Hide();
        }
    }
}
