/*
 * Exercises the messaging, chat, group and news screens of the running game: tests queue answers
 * or push events through _game.server, call the screens' handlers as clicks would, and read back
 * what the game sent with _game.Requests and _game.AwaitRequest. Answer, Until and Sent wrap
 * dialog handling, waiting and request fields; Data and NewsData load JSON files from the server's
 * data folder, and ServerGroup switches the server's group model between the player's own group
 * and none. Tests that change the info overlay's section save it first and switch back at their
 * end, and each test hides the window or fullscreen it opened.
 */
using System;
using System.IO;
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

        // Waits for the dialog with that message, clicks its first or second button and waits until it is gone.
        private static void Answer(string message, bool first = true)
        {
            // Matching the message text keeps a dialog left from an earlier step, with another
            // message, from being answered.
            Until(() => Dialog.gameObject.activeSelf && Dialog.message.text == message, message);
            (first ? Dialog.btn1 : Dialog.btn2).onClick.Invoke();
            // Done once the dialog is closed or shows another message, so a follow-up dialog may
            // open at once, as the report confirmation does.
            Until(() => !Dialog.gameObject.activeSelf || Dialog.message.text != message);
        }

        /// <summary>
        /// Asserts that the wait succeeded, naming what was awaited in the failure.
        /// </summary>
        private static void Until(Func<bool> done, string what = null) => Assert.True(GameFixture.Until(done), what);

        // That field of the last request of that action the server got.
        private string Sent(string action, string field) => (string)_game.AwaitRequest(action)[field];

        private static InfoOverlay Overlay => scene.GameController.instance.infoOverlay;

        /// <summary>
        /// The quest tracker counts as its own section; otherwise the chat display's channel names
        /// the section.
        /// </summary>
        private static string Section() => Overlay.questTracker.isActiveAndEnabled ? "tracker" : Overlay.chatDisplay.channel;

        // Clicks the info overlay's switch button until it shows that section: "global", "group" or "tracker".
        private static void SwitchTo(string section)
        {
            // At most three clicks, one per section, so a section that never appears ends in the
            // assertion rather than a loop.
            for (int i = 0; i < 3 && Section() != section; i++) Overlay.OnSwitchSectionClick();
            Assert.Equal(section, Section());
        }

        /// <summary>
        /// Builds a chatMessageEvent as JSON text with a fixed time, writer image and rank;
        /// channel, id, text, userID and name fill the rest.
        /// </summary>
        private static string ChatMessage(string channel, int id, string text, int userID, string name) =>
            new JObject { ["$type"] = "chatMessageEvent", ["message"] = new JObject {
                ["chatType"] = channel, ["messageID"] = id, ["dt"] = "2026-01-01T12:00:00Z", ["message"] = text,
                ["writer"] = new JObject { ["$type"] = "user", ["userID"] = userID, ["name"] = name, ["image"] = "0.1.2.3.4.5.0.0.0", ["rank"] = 3 } } }.ToString();

        private static GroupPagesController Group => GameFixture.Page<GroupPagesController>("group");

        // The server's group model: the player's own from the data, or none.
        private void ServerGroup(bool own) => _game.server.Post("models", new JObject { ["group"] = own
            ? Data("group.json")
            : JObject.Parse("{\"groupID\": 0, \"name\": \"\", \"tag\": \"\", \"members\": {}, \"applicants\": [], \"numMembers\": 0, \"numUnreadApplications\": 0}") }.ToString());

        /// <summary>
        /// Single throws when the name is on no row or on several.
        /// </summary>
        private static GroupMember Row(string name) => Shown<GroupMember>(Group).Single(m => m.memberName.text == name);

        /// <summary>
        /// The path is joined from ServerStandIn.Root and the data folder, so file may name a
        /// subfolder, as "results/getNewsData.json" does.
        /// </summary>
        private static JObject Data(string file) =>
            JObject.Parse(File.ReadAllText(Path.Combine(ServerStandIn.Root, "stubs", "server", "data", file)));

        private static JObject NewsData(Action<JObject> change)
        {
            // change edits the "news" object in place, and the whole result is returned for
            // posting.
            var data = Data("results/getNewsData.json");
            change((JObject)data["news"]);
            return data;
        }

        /// <summary>
        /// Without includeInactive, only active children are counted.
        /// </summary>
        private static T[] Shown<T>(Component root) where T : Component => root.GetComponentsInChildren<T>();

        [Fact]
        public void MessagesShowThreadsAThreadReplyIgnoreAndCompose()
        {
            _game.ClearRequests();
            Window.Show("messages");
            // Opening the window fetches the threads, read as the user.
            Assert.Equal("user", Sent("getThreads", "readAs"));
            Until(() => GameFixture.Shows("Ready for the raid tonight?"));

            // a thread, and a reply to it
            var item = Shown<ThreadItem>(Scenes.window).First();
            // The first thread is thread 1; opening it fetches its posts.
            item.OnThreadItemClick();
            Assert.Equal("1", Sent("getThread", "threadID"));
            Until(() => GameFixture.Shows("Anyone up for a ride?"));
            var thread = Shown<ViewThreadPage>(Scenes.window).Single();
            thread.replyInput.text = "Count me in.";
            thread.OnReplyValueChanged();
            thread.OnReplyButtonClick();
            var reply = _game.AwaitRequest("sendReply");
            Assert.Equal("Count me in.", (string)reply["message"]);
            Assert.Equal("user", (string)reply["replyAs"]);
            // After the reply the thread shows three posts and the input is cleared.
            Until(() => thread.GetComponentsInChildren<ThreadPost>().Length == 3 && thread.replyInput.text == "");

            // Ignoring sends the thread's ID and swaps the ignore button for the unignore one.
            item.OnIgnoreClick();
            Assert.Equal("1", Sent("setIgnoreThread", "ignoreThread"));
            Until(() => item.unignoreThread.gameObject.activeSelf && !item.ignoreThread.gameObject.activeSelf);

            // compose: the tab, a suggested recipient, the message
            Scenes.window.tabs.GetComponentsInChildren<TabButton>().Last().GetComponent<Button>().onClick.Invoke();
            var compose = Shown<ComposeMessagePage>(Scenes.window).Single();
            compose.searchInput.text = "Ma";
            compose.OnStartSearchClick();
            Assert.Equal("Ma", Sent("getSuggestions", "name"));
            Until(() => compose.choiceContainer.activeSelf);
            compose.choiceContainer.GetComponentsInChildren<RecipientItem>().First(r => r.recipientName.text == "Mabel")
                .GetComponent<Button>().onClick.Invoke();
            compose.message.text = "Saddle up.";
            compose.OnMessageValueChanged();
            Assert.True(compose.submitButton.interactable);
            compose.OnSendMessageClick();
            var sent = _game.AwaitRequest("sendMessage");
            // Recipients go out as a JSON array text of id and type.
            Assert.Equal("[{\"id\":1002,\"type\":\"user\"}]", (string)sent["recipients"]);
            Assert.Equal("Saddle up.", (string)sent["message"]);
            Until(() => GameFixture.Page<ViewThreadsPage>("messages.user").isActiveAndEnabled && !compose.gameObject.activeSelf);
            Window.Hide();
        }

        [Fact]
        public void ThreadListAsksForTheNextPageAtItsEnd()
        {
            // Fifty threads, IDs 100 to 149, make a full first page; the list then asks for the
            // next page at offset 50.
            var page = Enumerable.Range(100, 50).Select(i => new JObject {
                ["threadID"] = i, ["dt"] = "2026-01-01T00:00:00Z", ["messageID"] = i, ["message"] = "Post " + i, ["status"] = "read",
                ["writer"] = new JObject { ["$type"] = "admin" }, ["participants"] = new JArray() });
            _game.server.Post("next", new JObject { ["action"] = "getThreads", ["result"] = new JObject { ["threads"] = new JArray(page) } }.ToString());
            _game.ClearRequests();
            Window.Show("messages");
            Until(() => _game.Requests("getThreads").Count == 2);
            Assert.Equal("50", (string)_game.Requests("getThreads")[1]["offset"]);
            // Fifty plus the three threads of the second page give 53 items, and later frames
            // bring no third request.
            Until(() => Shown<ThreadItem>(Scenes.window).Length == 53);
            GameFixture.Frames(0.3f);
            Assert.Equal(2, _game.Requests("getThreads").Count);

            // a page that answers after the list was loaded again is not added to it
            _game.server.Post("next", new JObject { ["action"] = "getThreads", ["result"] = new JObject { ["threads"] = new JArray(page) } }.ToString());
            // Queued: a full page, then an answer delayed by one second. The first toggle loads
            // the full page and, from its end, a next page that waits for the delayed answer; the
            // second toggle reloads to three threads before it arrives.
            _game.server.Post("next", new JObject { ["action"] = "getThreads", ["delayMs"] = 1000 }.ToString());
            var list = Shown<ViewThreadsPage>(Scenes.window).Single();
            list.OnToggleIgnoredClick();
            Until(() => _game.Requests("getThreads").Count == 4);
            list.OnToggleIgnoredClick();
            Until(() => Shown<ThreadItem>(Scenes.window).Length == 3);
            // Waiting longer than the delay shows the late page was not added.
            GameFixture.Frames(1.5f);
            Assert.Equal(3, Shown<ThreadItem>(Scenes.window).Length);
            Window.Hide();
        }

        [Fact]
        public void ThreadsOfAnNpcAndOfTheSheriffAreShownTheSheriffsWithoutIgnoreAndReply()
        {
            Window.Show("messages");
            Until(() => GameFixture.Shows("Your cattle look tasty, Dusty."));
            ThreadItem Item(string text) => Shown<ThreadItem>(Scenes.window).Single(i => i.messageStub.text == text);
            var npc = Item("Your cattle look tasty, Dusty.");
            // The NPC thread is signed with the localized NPC name and can be ignored.
            Assert.Equal(Models.i18n.Get("npc"), npc.writerName.text);
            Assert.True(npc.ignoreThread.gameObject.activeSelf);
            var admin = Item("Welcome to the frontier, stranger.");
            // The admin thread shows neither ignore nor unignore.
            Assert.False(admin.ignoreThread.gameObject.activeSelf || admin.unignoreThread.gameObject.activeSelf);

            // The queued thread has a single post by an NPC writer with a faction.
            _game.server.Post("next", "{\"action\": \"getThread\", \"result\": {\"thread\": [{\"messageID\": 9, \"dt\": \"2026-01-01T00:00:00Z\", "
                + "\"message\": \"Your cattle look tasty, Dusty.\", \"writer\": {\"$type\": \"npc\", \"faction\": \"wildBunchGang\"}}]}}");
            npc.OnThreadItemClick();
            Until(() => Shown<ThreadPost>(Scenes.window).Any(p => p.message.text == "Your cattle look tasty, Dusty."));
            var thread = Shown<ViewThreadPage>(Scenes.window).Single();
            // The NPC thread offers a reply field; opening the admin thread hides it.
            Assert.True(thread.replyField.activeSelf);
            admin.OnThreadItemClick();
            Until(() => !thread.replyField.activeSelf);
            Window.Hide();
        }

        [Fact]
        public void ComposeChecksRecipientsAndMessageAndKeepsTheDraftWhenSendingFails()
        {
            _game.ClearRequests();
            Window.Show("messages.compose");
            var compose = Shown<ComposeMessagePage>(Scenes.window).Single();
            compose.message.text = "Hi";
            // Sending without a recipient shows the no-recipient dialog.
            compose.OnSendMessageClick();
            Answer(Models.i18n.Get("message.compose.noRecipient"));

            compose.searchInput.text = "Jeb";
            compose.OnStartSearchClick();
            Until(() => compose.choiceContainer.activeSelf);
            compose.choiceContainer.GetComponentsInChildren<RecipientItem>().First(r => r.recipientName.text == "Jeb").Select();
            // A whitespace-only message shows the no-message dialog; neither attempt sends
            // anything.
            compose.message.text = "   ";
            compose.OnSendMessageClick();
            Answer(Models.i18n.Get("message.compose.noMessage"));
            Assert.Empty(_game.Requests("sendMessage"));

            // The send fails with status 4 and a message: the dialog shows it, and recipient, text
            // and page all remain.
            _game.server.Post("next", "{\"action\": \"sendMessage\", \"statusCode\": 4, \"msg\": \"Jeb takes no mail.\"}");
            compose.message.text = "Hi";
            compose.OnSendMessageClick();
            _game.AwaitRequest("sendMessage");
            Answer("Jeb takes no mail.");
            var chosen = compose.recipientsList.GetComponentsInChildren<RecipientItem>().Single();
            Assert.Equal("Jeb", chosen.recipientName.text);
            Assert.Equal("Hi", compose.message.text);
            Assert.True(compose.isActiveAndEnabled);

            // Clicking a chosen recipient removes it from the list; the text is cleared as well.
            chosen.GetComponent<Button>().onClick.Invoke();
            Assert.Empty(compose.recipientsList.GetComponentsInChildren<RecipientItem>());
            compose.message.text = "";
            Window.Hide();
        }

        [Fact]
        public void GroupFormsCheckTheirInput()
        {
            _game.ClearRequests();
            Fullscreen.Show("group");
            Group.OnShowCreateClick();
            var create = Group.createPage;
            // A padded two-letter name fails the name-length check, and a five-letter tag the
            // tag-length check.
            create.nameInput.text = " ab ";
            create.tagInput.text = "IRR";
            create.OnSubmitClick();
            Answer(Models.i18n.Get("group.create.nameLengthError"));
            create.nameInput.text = "Iron Riders";
            create.tagInput.text = "RIDER";
            create.OnSubmitClick();
            Answer(Models.i18n.Get("group.create.tagLengthError"));

            Group.OnShowMyGroupClick();
            var mine = Group.myGroupPage;
            mine.OnEditNameClick();
            // A one-letter tag in the name edit fails the same check and keeps the edit box open;
            // cancelling closes it, and no create or modify request has gone out.
            mine.tagEdit.text = "I";
            mine.OnSaveNameClick();
            Answer(Models.i18n.Get("group.create.tagLengthError"));
            Assert.True(mine.nameEditContainer.activeSelf);
            mine.OnCancelNameClick();
            Assert.Empty(_game.Requests("createGroup").Concat(_game.Requests("modifyGroup")));

            // a search term longer than a group name can be is not searched
            Group.OnShowSearchClick();
            var search = Group.searchPage;
            Until(() => search.isActiveAndEnabled && !search.loadingHint.activeSelf);
            _game.ClearRequests();
            // Thirty-two characters disable the search button; the click that follows sends
            // nothing, so only the later search is recorded.
            search.searchInput.text = new string('x', 32);
            search.OnSearchInputValueChanged();
            Assert.False(search.searchButton.interactable);
            search.OnStartSearchClick();
            search.searchInput.text = "Dust";
            search.OnSearchInputValueChanged();
            search.OnStartSearchClick();
            Assert.Equal("Dust", Sent("searchGroups", "name"));
            Assert.Single(_game.Requests("searchGroups"));
            Fullscreen.Hide();
        }

        [Fact]
        public void ChatWindowSendsAMessageAndShowsItWhenTheAnswerBringsItBack()
        {
            // The current section is saved so it can be restored at the end.
            var section = Section();
            SwitchTo("group");
            Overlay.chatDisplay.OnOpenChatWindowClick();
            var chat = GameFixture.Page<ChatPage>("chat");
            Assert.True(chat.isActiveAndEnabled);
            Assert.Equal(Models.i18n.Get("chat.channel.group"), Scenes.window.titleText.text);
            Assert.False(chat.sendButton.interactable);

            // The answer to sendChatMessage carries the message as an event; the chat shows it and
            // clears the input once that answer arrives.
            _game.server.Post("next", "{\"action\": \"sendChatMessage\", \"events\": [" + ChatMessage("group", 7001, "Howdy, riders", 1001, "Dusty") + "]}");
            chat.input.text = "Howdy, riders";
            chat.OnInputValueChanged();
            chat.OnSendClick();
            var sent = _game.AwaitRequest("sendChatMessage");
            Assert.Equal("group", (string)sent["type"]);
            Assert.Equal("Howdy, riders", (string)sent["message"]);
            Until(() => Shown<ChatMessageEntry>(chat).Any(e => e.message.text == "Howdy, riders") && chat.input.text == "");
            // the overlay shows it too; own messages cannot be reported
            Assert.False(Shown<ChatMessageEntry>(chat).Last().reportButton.gameObject.activeSelf);
            // In the overlay, the message text ends with the sent words.
            Assert.Contains(Shown<InfoOverlayChatMessage>(Overlay), m => m.msg.text.EndsWith("Howdy, riders"));
            Window.Hide();
            SwitchTo(section);
        }

        [Fact]
        public void PushedGlobalChatMessageShowsAndCanBeReported()
        {
            // Pushed to the global room as a server event, before the chat window opens.
            _game.server.Post("push?room=global", "[" + ChatMessage("global", 7002, "Draw, stranger!", 2001, "Rattler") + "]");
            Window.Show("chat.global");
            var chat = GameFixture.Page<ChatPage>("chat");
            Until(() => Shown<ChatMessageEntry>(chat).Any(e => e.message.text == "Draw, stranger!"));
            var entry = Shown<ChatMessageEntry>(chat).Last(e => e.message.text == "Draw, stranger!");
            // The entry's name-and-date text starts with the writer's name and a comma.
            Assert.StartsWith("Rattler, ", entry.nameAndDate.text);

            entry.OnReportClick();
            // The report asks first with the writer's name in the text; confirming sends the
            // message ID, and a second dialog confirms it was done.
            Answer(Models.i18n.Get("chat.report.text", "name", "Rattler"));
            Assert.Equal("7002", Sent("reportGlobalChatMessage", "messageID"));
            Answer(Models.i18n.Get("chat.report.done"));
            Window.Hide();
        }

        [Fact]
        public void GlobalChatSettingLeavesAndJoinsTheGlobalRoom()
        {
            // Reads the server's sockets and checks whether any is in the global room.
            bool InGlobal() => JArray.Parse(_game.server.Get("sockets")).Any(s => s["rooms"].Any(r => (string)r == "global"));
            // Posts the user's current settings with only chat_global changed, so the server's
            // next answer agrees with the client.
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
            // Set directly, as the settings row would; the change goes out as modifyUser with "0".
            drataVio.models.types.Settings.CHAT_GLOBAL.SetValue(false);
            var off = _game.AwaitRequest("modifyUser");
            Assert.Equal("chat_global", (string)off["field"]);
            Assert.Equal("0", (string)off["value"]);
            // The client leaves the global room and the overlay shows its inactive pane.
            Until(() => !InGlobal() && Overlay.inactivePane.activeSelf);

            // the overlay's join button turns it on again
            _game.ClearRequests();
            Setting(true);
            // The join button sends "1" and joins the room again, hiding the pane.
            Overlay.OnJoinGlobalClick();
            Assert.Equal("1", Sent("modifyUser", "value"));
            Until(() => InGlobal() && !Overlay.inactivePane.activeSelf);
            SwitchTo(section);
        }
    
        [Fact]
        public void NewsShowTheServersNewsWithItsImageAndMarkThemRead()
        {
            // the data's news, of a date not shown yet: the page renders news anew only for another date
            _game.server.Post("next", new JObject { ["action"] = "getNewsData", ["result"] = NewsData(n => n["dt"] = DateTime.UtcNow.ToString("o")) }.ToString());
            _game.ClearRequests();
            Fullscreen.Show("news");
            _game.AwaitRequest("getNewsData");
            // Showing the news also marks them read.
            _game.AwaitRequest("markNewsRead");
            var news = GameFixture.Page<NewsPageController>("news");
            Until(() => news.newsContainer.activeSelf && !news.newsDummy.activeSelf);
            Assert.Equal("Spring on the frontier", news.newsHeader.text);
            Assert.Contains(news.newsContent.GetComponentsInChildren<Text>(), t => t.text.Contains("The <b>spring update</b> is here"));
            // The text also contains a name from the news data.
            Assert.Contains("Rattler", GameFixture.Texts());
            // the image is the stand-in's 64x32 file, shown at its own height in the wider slot
            var image = news.newsContent.GetComponentInChildren<NewsImage>();
            Until(() => image.img.sprite != null && image.img.sprite.texture.width == 64);
            Assert.Equal(32, image.img.sprite.texture.height);
            Assert.Equal(32, image.layoutElement.preferredHeight);
            Fullscreen.Hide();
        }

        [Fact]
        public void NewsHtmlBecomesRichTextAndLinkedImages()
        {
            // Replaces the news with HTML covering colour, font size, emphasis, ordered and
            // unordered lists, a line break and an image inside a link.
            var result = NewsData(n => n.Replace(new JObject { ["title"] = "Rich", ["dt"] = "2026-02-01T00:00:00Z", ["message"] =
                "<p><span style=\"color: #ff0000;\">Red</span> and <span style=\"font-size: large;\">big</span> <em>news</em></p>"
                + "<ol><li>One</li><li>Two</li></ol><ul><li>Dot</li></ul><p>Line<br>break</p>"
                + "<p><a href=\"{{base}}/files/news.png\"><img src=\"{{base}}/files/news.png\" width=\"64\" height=\"32\"></a></p>" }));
            _game.server.Post("next", new JObject { ["action"] = "getNewsData", ["result"] = result }.ToString());
            Fullscreen.Show("news");
            var news = GameFixture.Page<NewsPageController>("news");
            Until(() => news.newsHeader.text == "Rich");
            // text before the image, in document order; whitespace between tags is dropped
            Assert.Equal("\n<color=#ff0000>Red</color> and <size=35>big</size><i>news</i>\n  1. One\n  2. Two\n  - Dot\nLine\nbreak\n",
                news.newsContent.GetComponentsInChildren<Text>().First().text);
            var link = news.newsContent.GetComponentInChildren<NewsImage>().GetComponent<Button>();
            // Clicking the image opens the link's target.
            link.onClick.Invoke();
            Assert.EndsWith("/files/news.png", EngineHost.LastOpenedUrl);
            Fullscreen.Hide();
        }
    
        [Fact]
        public void LeavingTheGroupThenSearchApplyCancelAndFoundAGroup()
        {
            _game.ClearRequests();
            Fullscreen.Show("group");
            Until(() => Group.myGroupPage.isActiveAndEnabled && GameFixture.Shows("[IRR] Iron Riders"));
            // The player's own row opens the member editor with the leave title.
            Row("Dusty").memberAction.onClick.Invoke();
            var editor = Group.myGroupPage.memberEditor;
            Assert.True(editor.isActiveAndEnabled);
            Assert.Equal(Models.i18n.Get("group.leave.title"), editor.removeText.text);
            // The server group is emptied before confirming, so the answer leaves the user without
            // a group.
            ServerGroup(false);
            editor.OnDeleteMemberClick();
            // The confirmation uses the leaveBoss text; confirming sends leaveGroup and closes the
            // fullscreen.
            Answer(Models.i18n.Get("group.leaveBoss.text"));
            _game.AwaitRequest("leaveGroup");
            Until(() => !Scenes.fullscreen.gameObject.activeSelf && !Models.user.hasGroup);

            // without a group the search shows; a group's profile, an application and its cancellation
            Fullscreen.Show("group");
            var search = Group.searchPage;
            Until(() => search.isActiveAndEnabled && !search.loadingHint.activeSelf);
            search.searchInput.text = "D";
            search.OnSearchInputValueChanged();
            search.OnStartSearchClick();
            Assert.Equal("D", Sent("searchGroups", "name"));
            // The search for "D" lists two groups; the first is group 502.
            Until(() => Shown<GroupListEntry>(Group).Length == 2 && !search.loadingHint.activeSelf);
            Shown<GroupListEntry>(Group).First().ShowGroup();
            Assert.Equal("502", Sent("getGroup", "groupID"));
            var profile = Group.searchPage.result;
            Until(() => profile.isActiveAndEnabled && profile.groupName.text == "[DLT] Dust Lords");
            Assert.Contains("Dust in your eyes.", GameFixture.Texts());
            profile.OnStartApplicationClick();
            profile.applicationText.text = " Let me ride with you. ";
            // The application is sent with its text trimmed, then the cancel button replaces the
            // text field.
            profile.OnSubmitApplicationClick();
            var application = _game.AwaitRequest("addApplication");
            Assert.Equal("502", (string)application["groupID"]);
            Assert.Equal("Let me ride with you.", (string)application["message"]);
            Until(() => profile.applicationCancel.gameObject.activeSelf && !profile.applicationText.gameObject.activeSelf);
            profile.OnCancelApplicationClick();
            Assert.Equal("502", Sent("cancelApplication", "groupID"));
            // Cancelling sends the group's ID and brings back the start button.
            Until(() => profile.applicationStart.gameObject.activeSelf && !profile.applicationCancel.gameObject.activeSelf);
            Group.searchPage.OnHideResultClick();

            // founding a group with a logo from the logo builder
            Group.OnShowCreateClick();
            var create = Group.createPage;
            Assert.True(create.isActiveAndEnabled);
            // From "1.1.1", one step of background and one of foreground give "2.1.2": the first
            // and third parts move on.
            create.logo.SetImage("1.1.1");
            create.logo.background.OnShowNextClick();
            create.logo.foreground.OnShowNextClick();
            Assert.Equal("2.1.2", create.logo.GetCurrentImage());
            create.nameInput.text = " Iron Riders ";
            create.tagInput.text = "IRR";
            create.profileTextInput.text = "We ride at dawn.";
            // The server gets the player's group before submitting, so the answer makes the user a
            // member.
            ServerGroup(true);
            create.OnSubmitClick();
            var created = _game.AwaitRequest("createGroup");
            // The name is sent trimmed, and the page switches to the player's group.
            Assert.Equal("Iron Riders", (string)created["name"]);
            Assert.Equal("IRR", (string)created["tag"]);
            Assert.Equal("2.1.2", (string)created["image"]);
            Until(() => Models.user.hasGroup && Group.myGroupPage.isActiveAndEnabled && !create.gameObject.activeSelf);
            Fullscreen.Hide();
        }
    
        [Fact]
        public void MyGroupMarksApplicationsReadAndIsEditedAndDeleted()
        {
            _game.ClearRequests();
            Fullscreen.Show("group");
            var mine = Group.myGroupPage;
            Until(() => mine.isActiveAndEnabled && GameFixture.Shows("We ride at dawn."));
            Assert.Equal("Meet at the saloon.", mine.motd.text);
            Assert.Equal(Models.i18n.Get("group.applicant"), Row("Hank").memberRank.text);
            // Opening the group page marks its applications read.
            _game.AwaitRequest("markApplicationsRead");

            mine.OnEditNameClick();
            Assert.True(mine.nameEditContainer.activeSelf);
            // The trailing space is trimmed, and exactly one modifyGroup goes out for the name.
            mine.nameEdit.text = "Iron Rangers ";
            mine.OnSaveNameClick();
            var name = _game.AwaitRequest("modifyGroup");
            Assert.Equal("name", (string)name["field"]);
            Assert.Equal("Iron Rangers", (string)name["value"]);
            Assert.Single(_game.Requests("modifyGroup"));
            Assert.False(mine.nameEditContainer.activeSelf);

            mine.OnEditMotdClick();
            mine.motdEdit.text = "Ride at noon.";
            mine.OnSaveMotdClick();
            Until(() => _game.Requests("modifyGroup").Any(r => (string)r["field"] == "motd" && (string)r["value"] == "Ride at noon."));

            // Deleting asks first; confirming sends deleteGroup and closes the fullscreen.
            mine.OnDeleteGroupClick();
            Answer(Models.i18n.Get("group.delete.text"));
            _game.AwaitRequest("deleteGroup");
            Until(() => !Scenes.fullscreen.gameObject.activeSelf);
        }

        [Fact]
        public void MembersRanksAreChangedMembersDismissedAndApplicantsAcceptedOrRejected()
        {
            _game.ClearRequests();
            Fullscreen.Show("group");
            Until(() => GameFixture.Shows("Jeb"));
            Row("Jeb").memberAction.onClick.Invoke();
            var editor = Group.myGroupPage.memberEditor;
            Assert.Equal("Jeb", editor.memberName.text);
            // The member's current rank is the toggle at index 2, and save stays disabled until
            // another is picked.
            Assert.True(editor.rankToggles[2].isOn);
            Assert.False(editor.saveButton.interactable);
            editor.rankToggles[1].isOn = true;
            editor.OnToggleSelect();
            Assert.True(editor.saveButton.interactable);
            editor.OnSaveRankClick();
            var rank = _game.AwaitRequest("changeMemberRank");
            Assert.Equal("1003", (string)rank["userID"]);
            // Picking the toggle at index 1 sends newRank "2", one more than the index.
            Assert.Equal("2", (string)rank["newRank"]);

            // Dismissing asks first with the member's name; confirming sends removeMember and
            // closes the fullscreen.
            editor.OnDeleteMemberClick();
            Answer(Models.i18n.Get("group.dismissMember.text", "name", "Jeb"));
            Assert.Equal("1003", Sent("removeMember", "userID"));
            Assert.False(Scenes.fullscreen.gameObject.activeSelf);

            // an applicant's row opens the application: accept, or reject
            Fullscreen.Show("group");
            Until(() => GameFixture.Shows("Hank"));
            // An applicant's row opens a dialog with the application text: btn1 accepts with
            // addMember, btn2, labelled reject, sends rejectApplication.
            Row("Hank").memberAction.onClick.Invoke();
            Answer("Let me ride with you.");
            Assert.Equal("1004", Sent("addMember", "userID"));
            Row("Hank").memberAction.onClick.Invoke();
            Assert.Equal(Models.i18n.Get("group.applicant.reject"), Dialog.btn2text.text);
            Answer("Let me ride with you.", false);
            Assert.Equal("1004", Sent("rejectApplication", "userID"));
            Fullscreen.Hide();
        }
    }
}
