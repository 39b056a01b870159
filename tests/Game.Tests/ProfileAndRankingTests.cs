/*
 * UI tests that drive the game client through rankings, hall of fame, ranks, the happening,
 * quests, profiles, avatar items, friends and player search. They call controller click handlers
 * directly, then check both the texts the scene shows and the requests the client sent to the fake
 * server. The GameFixture shared through the "game" xUnit collection holds that server. Tests
 * queue answers with Post("next"), change models with Post("models") and send events with
 * Post("push"). They clear the recorded requests before an action and then await the request that
 * action must send. Since the fixture and the client's state carry over from test to test, several
 * tests put models, quest tracking, the happening status and coins back before they end.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.scene.ui;
using example;
using prefabs;
using prefabs.profile;
using scene;
using scene.ui;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Jobs 21, 22, 24 and 25: rankings, quests, profiles, friends and player search.
    [Collection("game")]
    public class ProfileAndRankingTests
    {
        /// <summary>
        /// Collection fixture injected by xUnit; the same instance, with its server and request
        /// log, serves every test in the "game" collection.
        /// </summary>
        private readonly GameFixture _game;

        public ProfileAndRankingTests(GameFixture game) { _game = game; }

        /// <summary>
        /// FindObjectOfType returns null when no active object of that type exists, which lets
        /// callers test for a page that is not yet open or already closed.
        /// </summary>
        private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary>
        /// Finds the child named page + "Tabs" under the window's tabs and clicks its index-th
        /// button in hierarchy order; an index past the last button throws.
        /// </summary>
        private static void Tab(string page, int index) =>
            Scenes.window.tabs.transform.Find(page + "Tabs").GetComponentsInChildren<Button>()[index].onClick.Invoke();

        /// <summary>
        /// Matches the entry whose title ends with the localized quest name, so a prefix before the
        /// name does not stop the match; First throws if no entry matches.
        /// </summary>
        private static QuestEntry Quest(int questID) =>
            Scenes.fullscreen.GetComponentsInChildren<QuestEntry>().First(e => e.title.text.EndsWith(Models.i18n.Get("quest." + questID)));

        /// <summary>
        /// Opens the quest page as the HUD button would.
        /// </summary>
        private static void OpenQuests() => Find<MainHudMiddleLeftController>().OnQuestsClick();

        // Changes the server's models; the next answer to a POST brings them.
        private void ServerModels(string json, Func<bool> arrived)
        {
            // Any POST carries the new models back, and MarkQuestsRead is run here only to cause
            // one; the predicate then confirms they reached the client before the caller goes on.
            _game.server.Post("models", json);
            new MarkQuestsRead().Run();
            Assert.True(GameFixture.Until(arrived));
        }

        private static void Yes()
        {
            // Waits for the dialog to appear, presses its first button and waits for it to close,
            // so the next step cannot read a stale dialog message.
            var dialog = App.instance.dialog;
            Assert.True(GameFixture.Until(() => dialog.gameObject.activeSelf));
            dialog.btn1.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !dialog.gameObject.activeSelf));
        }

        private ProfilePageController OpenFriendsProfile()
        {
            // Opens the friend list and picks Mabel's entry; requests are cleared just before the
            // click so the awaited getUser belongs to this click and must carry userID 1002.
            GameFixture.Page<MenuPage>("menu").OnContentButtonClick("friends");
            var mabel = Scenes.window.GetComponentsInChildren<FriendlistItem>().First(f => f.textName.text == "Mabel");
            _game.ClearRequests();
            mabel.logo.button.onClick.Invoke();
            Assert.Equal("1002", (string)_game.AwaitRequest("getUser")["userID"]);
            // The null-conditional covers the frames before the profile page exists.
            Assert.True(GameFixture.Until(() => Find<ProfilePageController>()?.usernameText.text == "Mabel"));
            return Find<ProfilePageController>();
        }

        [Fact]
        public void RankingsShowTheRankingOfEachTab()
        {
            // rankings stay fresh for a minute: the first answer may come from the client's cache
            GameFixture.Page<MenuPage>("menu").OnContentButtonClick("rankings");
            Assert.True(GameFixture.Until(() => GameFixture.Shows("Rattler")));
            // The battle tab is shown first and must list the player's score and group.
            Assert.True(GameFixture.Shows("Battle ranking") && GameFixture.Shows("5,400") && GameFixture.Shows("[DLT] Dust Lords"));

            // the range around the player, and back
            var battle = Find<RankingPage>();
            _game.ClearRequests();
            // The first toggle asks for the range around the player (showPlayerRange 1) and shows
            // the highlighter; the second toggle returns to the top of the list.
            battle.OnToggleRangeClick();
            var range = _game.AwaitRequest("getRanking");
            Assert.Equal(("battle", "1"), ((string)range["type"], (string)range["showPlayerRange"]));
            Assert.True(battle.highlighter.activeSelf);
            battle.OnToggleRangeClick();

            _game.ClearRequests();
            // Tab index 3 is the challenge ranking, as its request type shows; switching hides the
            // battle page.
            Tab("rankings", 3);
            Assert.Equal("challenge", (string)_game.AwaitRequest("getRanking")["type"]);
            Assert.True(GameFixture.Until(() => GameFixture.Shows("Challenge ranking") && GameFixture.Texts().Contains("14")));
            Assert.False(battle.gameObject.activeSelf);
            Window.Hide();
        }

        [Fact]
        public void HallOfFameShowsTheLeadersOfTheChosenMonth()
        {
            GameFixture.Page<MenuPage>("menu").OnContentButtonClick("rankings");
            Tab("rankings", 4);
            var hof = Find<HofPage>();
            // The leader row is filled in only after the hall-of-fame answer arrives, so the test
            // waits on it before reading the reward and the remaining time.
            Assert.True(GameFixture.Until(() => hof.leaders[0].textTop.text == "Rattler"));
            Assert.Equal("100", hof.leaders[0].textReward.text);
            Assert.Contains("ends in", hof.remaining.text);
            Assert.Equal("this month", hof.ddlMonth.label.text);

            _game.ClearRequests();
            // Opening the month dropdown and picking its second entry asks for yearMonthIndex 1,
            // one step from "this month", which the label shows at index 0.
            hof.ddlMonth.OnClick();
            hof.ddlMonth.list.GetComponentsInChildren<Button>()[1].onClick.Invoke();
            Assert.Equal("1", (string)_game.AwaitRequest("getRankingHof")["yearMonthIndex"]);
            Window.Hide();
        }

        [Fact]
        public void RanksShowTheProgressWithinTheRankAlsoAtRankZero()
        {
            // The ranks page opens from the own profile and must hide the fullscreen layer.
            GameFixture.Page<MenuPage>("menu").OnShowProfileClick();
            Find<ProfilePageController>().OnShowRanksClick();
            var ranks = GameFixture.Page<RanksPage>("ranks");
            Assert.True(ranks.gameObject.activeInHierarchy);
            Assert.False(Scenes.fullscreen.gameObject.activeSelf);
            // rank 3 runs from 500 to 900 points, the player has 620
            Assert.Equal("120 / 400", ranks.rankPoints.text);
            Assert.True(GameFixture.Shows("Deputy") && GameFixture.Shows("Living Legend"));

            // rank 0 runs from 0 to the first threshold
            ServerModels("{\"user\": {\"rank\": 0, \"rankPoints\": 40}}", () => Models.user.rank == 0);
            // With rank 0 and 40 points, progress counts from 0 to the first threshold of 100,
            // giving 40 / 100.
            Assert.Equal("40 / 100", ranks.rankPoints.text);
            // Restores rank 3 with 620 points for the next tests; the text goes back to 120 / 400.
            ServerModels("{\"user\": {\"rank\": 3, \"rankPoints\": 620}}", () => Models.user.rank == 3);
            Assert.Equal("120 / 400", ranks.rankPoints.text);
            Window.Hide();
        }

        [Fact]
        public void HappeningShowsTheWarmupOrTheRankingByItsPhase()
        {
            var region = GameController.instance.map.happeningRegion;
            _game.ClearRequests();
            // While the happening is in warmup, a click on its region opens the warmup page
            // instead of the ranking.
            region.HandleClick();
            Assert.True(GameFixture.Page<HappeningWarmupPage>("happeningWarmup").gameObject.activeInHierarchy);
            Assert.True(GameFixture.Shows("Starts in") && GameFixture.Shows("Texas Hold'em"));
            // quest 12 counts visits to the happening
            Assert.Equal("texas", (string)_game.AwaitRequest("addQuestProgress")["type"]);

            // Doubled braces survive string.Format as literal braces, and {0} takes the status;
            // the happening ends 86400 seconds from now.
            const string happening = "{{\"all\": {{\"happening\": {{\"id\": 1, \"type\": \"texas\", \"status\": \"{0}\", \"dtEnd\": \"@now+86400\"}}}}}}";
            // Once the status is active, the same click asks for getRankingHappening and opens the
            // ranking page.
            ServerModels(string.Format(happening, "active"), () => Models.all.happening.IsActive());
            _game.ClearRequests();
            region.HandleClick();
            var ranking = GameFixture.Page<HappeningRankingPage>("happeningRanking");
            Assert.NotNull(_game.AwaitRequest("getRankingHappening"));
            Assert.True(GameFixture.Until(() => ranking.leaders[0].textTop.text == "Rattler"));
            Assert.True(GameFixture.Shows("Ends in") && GameFixture.Shows("2,900"));
            // Sets the happening back to warmup so later runs start from the first phase.
            ServerModels(string.Format(happening, "warmup"), () => Models.all.happening.IsWarmup());
            Window.Hide();
        }

        [Fact]
        public void QuestsOpenFromTheHudAndAClaimShowsTheClaimedRewardInItsPopup()
        {
            _game.ClearRequests();
            OpenQuests();
            Assert.True(GameFixture.Page<Quests>("quests").gameObject.activeInHierarchy);
            // Quest 21's objective is complete (5/5), so its claim button must be active.
            Assert.True(GameFixture.Shows("Train your troops") && GameFixture.Shows("Recruit units (5/5)"));
            Assert.True(GameFixture.Shows("[Daily quest]") && GameFixture.Shows("</b> left"));

            // Queues the answer to the next claimQuestReward: a reward of 500 money, which the
            // popup must show as "x 500" with the money sprite.
            _game.server.Post("next", "{\"action\": \"claimQuestReward\", \"result\": {\"reward\": {\"clazz\": \"resource\", \"type\": \"money\", \"amount\": 500}}}");
            var entry = Quest(21);
            Assert.True(entry.reward.claimButton.gameObject.activeSelf);
            entry.OnClaimRewardClick();
            Assert.Equal("21", (string)_game.AwaitRequest("claimQuestReward")["questID"]);
            var popup = entry.rewardPopup;
            Assert.True(GameFixture.Until(() => popup.additionalInfo.text == "x 500"));
            Assert.Same(ResourceHolder.resourcesNamed["money"], popup.icon.sprite);

            // closing marks the quests read; the popup left open still shows the claimed reward
            Fullscreen.Hide();
            Assert.NotNull(_game.AwaitRequest("markQuestsRead"));
            OpenQuests();
            // After reopening, the popup must still show the same reward; the frames give the page
            // time to rebuild first.
            GameFixture.Frames(1.2f);
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal("x 500", popup.additionalInfo.text);
            Assert.Same(ResourceHolder.resourcesNamed["money"], popup.icon.sprite);
            // Closing the popup and the page leaves nothing open for the next test.
            popup.OnCloseClick();
            Fullscreen.Hide();
        }

        [Fact]
        public void ClaimAndTrackingWaitForEachOtherAndAFailedClaimShowsNoReward()
        {
            OpenQuests();
            var entry = Quest(21);
            _game.ClearRequests();
            // Making the other button non-interactable puts the quest in the state of an action
            // still in flight. Each click must then send nothing; the claim waits on tracking and
            // tracking waits on the claim.
            entry.reward.claimButton.interactable = false;
            entry.OnTrackQuestClick();
            entry.reward.claimButton.interactable = true;
            entry.trackingButton.interactable = false;
            entry.OnClaimRewardClick();
            entry.trackingButton.interactable = true;
            // The frames give any request time to go out before the logs are checked for
            // emptiness.
            GameFixture.Frames(0.5f);
            Assert.Empty(_game.Requests("trackQuest"));
            Assert.Empty(_game.Requests("claimQuestReward"));

            // Queues a failure (statusCode 2) for the next claim, which must bring up the general
            // server error.
            _game.server.Post("next", "{\"action\": \"claimQuestReward\", \"statusCode\": 2}");
            entry.OnClaimRewardClick();
            Assert.True(GameFixture.Until(() => App.instance.dialog.message.text == Models.i18n.Get("errServerGeneral")));
            Yes();
            // After the error is confirmed, no reward popup shows and the claim button is usable
            // again.
            Assert.False(entry.rewardPopup.gameObject.activeSelf);
            Assert.True(entry.reward.claimButton.interactable);
            Fullscreen.Hide();
        }

        [Fact]
        public void TrackingAQuestShowsItInTheTracker()
        {
            var overlay = GameController.instance.infoOverlay;
            // Remembers the overlay's chat channel and tracker state so the end of the test can
            // switch back to them.
            var (channel, tracking) = (overlay.chatDisplay.channel, overlay.questTracker.isActiveAndEnabled);
            // Queued models make the next answer report quest 12 as tracked.
            _game.server.Post("models", "{\"user\": {\"trackedQuestID\": 12}}");
            OpenQuests();
            _game.ClearRequests();
            Quest(12).OnTrackQuestClick();
            Assert.Equal("12", (string)_game.AwaitRequest("trackQuest")["questID"]);
            Assert.True(GameFixture.Until(() => Models.user.trackedQuestID == 12));
            // The tracked quest's background uses this Color32; the cast converts each byte to
            // 0..1 by dividing by 255.
            Assert.Equal((Color)new Color32(0, 170, 61, 32), Quest(12).bg.color);
            Fullscreen.Hide();

            // Switches overlay sections at most three times until the quest tracker is visible,
            // then checks that it names quest 12 with its progress.
            for (var i = 0; i < 3 && !overlay.questTracker.isActiveAndEnabled; i++) overlay.OnSwitchSectionClick();
            Assert.Equal("Visit the Texas happening (0/1)", overlay.header.text);
            Assert.True(GameFixture.Shows("Visit Texas (0/1)"));

            // Tracking ends on quest 11, and the models posted before the click report the same
            // quest.
            _game.server.Post("models", "{\"user\": {\"trackedQuestID\": 11}}");
            OpenQuests();
            Quest(11).OnTrackQuestClick();
            Assert.True(GameFixture.Until(() => Models.user.trackedQuestID == 11));
            Fullscreen.Hide();
            // Switches sections back until the channel and tracker match what was saved, with at
            // most three clicks so a mismatch cannot loop forever.
            for (var i = 0; i < 3 && (overlay.chatDisplay.channel != channel || overlay.questTracker.isActiveAndEnabled != tracking); i++)
                overlay.OnSwitchSectionClick();
        }

        [Fact]
        public void ANewDailyQuestShowsItsPopup()
        {
            // A pushed questDailyEvent with isNew true must raise the new-quest feedback. Its end
            // is 43200 seconds, twelve hours, from now, so the timer read a moment later starts
            // with 11h.
            _game.server.Post("push", "[{\"$type\": \"questDailyEvent\", \"quest\": {\"questID\": 31, \"dtEnd\": \"@now+43200\", \"isNew\": true, " +
                "\"objectives\": [{\"objectiveID\": 4, \"clientType\": \"\", \"progress\": 0, \"required\": 5}]}}]");
            Assert.True(GameFixture.Until(() => GameFixture.Shows("New quest: Daily: win battles")));
            Assert.StartsWith("11h", Find<QuestDailyFeedback>().iconTimerText.text);
            // Advancing the feedback removes the popup, so Find returns null.
            Feedback.Next();
            Assert.True(GameFixture.Until(() => Find<QuestDailyFeedback>() == null));
        }

        [Fact]
        public void OwnProfileShowsRankGroupAchievementsAndMedals()
        {
            GameFixture.Page<MenuPage>("menu").OnShowProfileClick();
            var page = Find<ProfilePageController>();
            Assert.Equal("Dusty", page.usernameText.text);
            Assert.True(GameFixture.Shows("Deputy") && GameFixture.Shows("[IRR] Iron Riders"));
            Assert.True(GameFixture.Shows("Achievements (2 / 3)") && GameFixture.Shows("Medals (2 / 25)"));
            Assert.True(page.editUsernameButton.gameObject.activeSelf);
            // On the own profile only name editing is offered; the friend and town-visit buttons
            // stay hidden.
            Assert.False(page.addFriend.gameObject.activeSelf || page.removeFriend.gameObject.activeSelf || page.btnVisitTown.gameObject.activeSelf);

            // unread achievements are marked read when shown
            ServerModels("{\"user\": {\"numUnreadAchievements\": 1}}", () => Models.user.numUnreadAchievements == 1);
            _game.ClearRequests();
            // With one unread achievement, opening the list must send markAchievementsRead;
            // afterwards the test sets the count back to 0.
            page.OnShowAchievementsClick();
            Assert.NotNull(_game.AwaitRequest("markAchievementsRead"));
            Assert.True(GameFixture.Shows("Gunslinger") && GameFixture.Shows("12 / 50") && GameFixture.Shows("Score: 40 / 40"));
            Find<AchievementsPageController>().OnBackButtonClick();
            ServerModels("{\"user\": {\"numUnreadAchievements\": 0}}", () => Models.user.numUnreadAchievements == 0);

            // iteration 2: the medals of regions 0 and 1 are won
            page.OnShowMedalsClick();
            var medals = Find<MedalsPageController>().GetComponentsInChildren<Medal>();
            Assert.Equal(25, medals.Length);
            // Won medals are fully opaque and the others faded: the first two have alpha 1, the
            // third 0.25.
            Assert.Equal(new[] { 1f, 1f, 0.25f }, medals.Take(3).Select(m => m.GetComponent<CanvasGroup>().alpha));
            Assert.True(GameFixture.Shows("Dead Man's Flats"));
            Find<MedalsPageController>().OnBackButtonClick();
            // Going back from the medals returns to the profile page, not out of it.
            Assert.True(page.gameObject.activeInHierarchy);
            Fullscreen.Hide();
        }

        [Fact]
        public void AvatarItemsAreBoughtAndSavedAndShortCoinsOpenTheShop()
        {
            GameFixture.Page<MenuPage>("menu").OnShowProfileClick();
            Find<ProfilePageController>().OnShowAvatarClick();
            var avatar = Find<AvatarPageController>();
            Assert.Empty(avatar.cartItemList.GetComponentsInChildren<CartItemController>());
            // Selecting item 7 puts one entry in the cart and sets the button text to its price of
            // 50.
            avatar.GetComponentsInChildren<AvatarItemController>().First(i => i.item.id == 7).OnClick();
            Assert.True(GameFixture.Shows("Buy for 50 and save"));
            Assert.Single(avatar.cartItemList.GetComponentsInChildren<CartItemController>());

            avatar.OnBuyAndSaveClick();
            // Buying asks first with the cost; only after Yes is setAvatarItems sent.
            Assert.Equal("This costs 50 coins.", App.instance.dialog.message.text);
            _game.ClearRequests();
            Yes();
            // The request's params field is itself a JSON string, so it is parsed again to read
            // the item list and coinPrice.
            var saved = JObject.Parse((string)_game.AwaitRequest("setAvatarItems")["params"]);
            Assert.Contains(7, saved["avatarItems"].Values<int>());
            Assert.Equal(50, (int)saved["coinPrice"]);

            // With 10 coins against a price of 50, confirming opens the shop, and no
            // setAvatarItems request goes out.
            ServerModels("{\"user\": {\"coin\": 10}}", () => Models.user.coin == 10);
            _game.ClearRequests();
            avatar.OnBuyAndSaveClick();
            Yes();
            Assert.True(GameFixture.Until(() => GameFixture.Page<Shop>("shop").gameObject.activeInHierarchy));
            Assert.Empty(_game.Requests("setAvatarItems"));
            // Empties the cart and restores 250 coins so later tests start with the earlier
            // balance.
            avatar.OnResetItemsClick();
            Fullscreen.Hide();
            ServerModels("{\"user\": {\"coin\": 250}}", () => Models.user.coin == 250);
        }

        [Fact]
        public void AnotherPlayersProfileChangesFriendshipTakesMailAndVisitsTheTown()
        {
            var page = OpenFriendsProfile();
            // A friend's profile offers removal and a town visit but neither adding nor name
            // editing.
            Assert.True(GameFixture.Shows("Marshal") && GameFixture.Shows("Medals (3 / 25)"));
            Assert.True(page.removeFriend.gameObject.activeSelf && page.btnVisitTown.gameObject.activeSelf);
            Assert.False(page.addFriend.gameObject.activeSelf || page.editUsernameButton.gameObject.activeSelf);

            // Removing turns the buttons to "Add friend". Adding again shows the remove button as
            // "Cancel request", since the friendship is only requested.
            page.OnRemoveFrienClick();
            Assert.Equal("1002", (string)_game.AwaitRequest("removeFriend")["userID"]);
            Assert.True(GameFixture.Until(() => page.addFriend.gameObject.activeSelf && !page.removeFriend.gameObject.activeSelf));
            Assert.Equal("Add friend", page.addFriendText.text);
            page.OnAddFriendClick();
            Assert.Equal("1002", (string)_game.AwaitRequest("addFriend")["userID"]);
            Assert.True(GameFixture.Until(() => page.removeFriend.gameObject.activeSelf && !page.addFriend.gameObject.activeSelf));
            Assert.Equal("Cancel request", page.removeFriendText.text);

            // an empty mail is refused, a written one is sent
            page.OnSendMailClick();
            // A message of spaces only is refused with a dialog; the written one is sent with 1002
            // among the recipients, and the mail box closes.
            page.sendMailInput.text = "  ";
            page.OnSubmitMailClick();
            Assert.Equal("Please write a message.", App.instance.dialog.message.text);
            Yes();
            page.sendMailInput.text = "Howdy";
            page.OnSubmitMailClick();
            var mail = _game.AwaitRequest("sendMessage");
            Assert.Equal("Howdy", (string)mail["message"]);
            Assert.Contains("1002", (string)mail["recipients"]);
            Assert.True(GameFixture.Until(() => !page.sendMailBox.activeSelf));

            // Visiting the town loads Mabel's town (owner 1002), shows the exit button and hides
            // the fullscreen layer. Viewing back returns to her profile.
            page.OnVisitTownClick();
            var town = GameController.instance.town;
            Assert.True(GameFixture.Until(() => town.GetOwner()?.userID == 1002 && UiController.headUpDisplay.exitTown.activeSelf));
            Assert.False(Scenes.fullscreen.gameObject.activeSelf);
            GameController.instance.ViewBackInstant();
            Assert.True(GameFixture.Until(() => !UiController.headUpDisplay.exitTown.activeSelf && page.isActiveAndEnabled));
            Fullscreen.Hide();
            Window.Hide();
        }

        [Fact]
        public void ProfileInputChecks()
        {
            GameFixture.Page<MenuPage>("menu").OnShowProfileClick();
            var page = Find<ProfilePageController>();
            _game.ClearRequests();
            page.OnEditNameClick();
            Assert.Equal("Dusty", page.usernameInput.text);
            // A short name is refused with the min-length message.
            page.usernameInput.text = " ab ";
            page.OnSaveNameClick();
            Assert.Equal(Models.i18n.Get("username.minLengthError"), App.instance.dialog.message.text);
            Yes();
            // The current name with spaces around it closes the box without sending modifyUser.
            page.usernameInput.text = " Dusty ";
            page.OnSaveNameClick();
            Assert.False(page.editUsernameBox.activeSelf);
            GameFixture.Frames(0.3f);
            Assert.Empty(_game.Requests("modifyUser"));
            Fullscreen.Hide();
        }

        [Fact]
        public void AnotherPlayersProfileStaysWhenTheOwnUserChangesAfterTheOwnProfile()
        {
            var page = OpenFriendsProfile();
            // the answer to add friend comes after the own profile was opened
            _game.server.Post("next", "{\"action\": \"addFriend\", \"delayMs\": 600}");
            page.OnRemoveFrienClick();
            Assert.True(GameFixture.Until(() => page.addFriend.gameObject.activeSelf));
            page.OnAddFriendClick();
            GameFixture.Page<MenuPage>("menu").OnShowProfileClick();
            // Right after the own profile opens, the page shows Dusty; once the late answer
            // arrives it must show Mabel again.
            Assert.Equal("Dusty", page.usernameText.text);
            Assert.True(GameFixture.Until(() => page.usernameText.text == "Mabel"));

            var version = Models.user.version;
            // A later change of the own user, seen as a higher version, must leave Mabel's profile
            // in place.
            ServerModels("{\"user\": {\"coin\": 250}}", () => Models.user.version > version);
            Assert.Equal("Mabel", page.usernameText.text);
            Fullscreen.Hide();
            Window.Hide();
        }

        [Fact]
        public void FriendListAndPlayerSearchFindPlayersAndChangeFriendship()
        {
            GameFixture.Page<MenuPage>("menu").OnContentButtonClick("friends");
            var friends = Scenes.window.GetComponentsInChildren<FriendlistItem>();
            Assert.Equal(new[] { "Mabel", "Rattler" }, friends.Select(f => f.textName.text));
            // Mabel is a friend and Rattler's request is still pending.
            Assert.Equal(new[] { false, true }, friends.Select(f => f.pendingLayer.activeSelf));
            Assert.True(GameFixture.Shows("Friends"));

            Tab("friends", 1);
            var search = Find<PlayerSearchPage>();
            GameFixture.Frames(0.3f);
            _game.ClearRequests();
            // The spaces around the input are cut, so the request searches for "Mab".
            search.searchInput.text = " Mab ";
            search.OnSearchInputValueChanged();
            search.OnStartSearchClick();
            Assert.Equal("Mab", (string)_game.AwaitRequest("searchUsers")["name"]);
            Assert.True(GameFixture.Until(() => GameFixture.Shows("[GLD] Gold Diggers") && !search.loadingHint.activeSelf));
            var mabel = Scenes.window.GetComponentsInChildren<PlayerSearchResultEntry>().First(e => e.userName.text == "Mabel");
            // Mabel is a friend in the results, so only removal is offered; removing sends her
            // userID and swaps the buttons.
            Assert.True(mabel.removeFriend.gameObject.activeSelf && !mabel.addFriend.gameObject.activeSelf);
            mabel.OnRemoveFriendClick();
            Assert.Equal("1002", (string)_game.AwaitRequest("removeFriend")["userID"]);
            Assert.True(GameFixture.Until(() => mabel.addFriend.gameObject.activeSelf && !mabel.removeFriend.gameObject.activeSelf));

            // a page of the last search that answers after a new search is not added to its results
            var user = MapAndBattleTests.Data("results/searchUsers")["users"][0];
            // Queues a first answer with 25 results, a full page, so the client asks for another
            // page; that next answer is delayed 1000 ms.
            _game.server.Post("next", new JObject { ["action"] = "searchUsers", ["result"] = new JObject { ["users"] = new JArray(Enumerable.Repeat(user, 25)) } }.ToString());
            _game.server.Post("next", new JObject { ["action"] = "searchUsers", ["delayMs"] = 1000 }.ToString());
            search.OnStartSearchClick();
            // Three searchUsers requests: the earlier search, the new one and its follow-up page.
            Assert.True(GameFixture.Until(() => _game.Requests("searchUsers").Count == 3));
            // A new search starts while the delayed page is pending; after its 3 results, 1.5
            // seconds more must leave the count at 3.
            search.OnStartSearchClick();
            Assert.True(GameFixture.Until(() => Scenes.window.GetComponentsInChildren<PlayerSearchResultEntry>().Length == 3));
            GameFixture.Frames(1.5f);
            Assert.Equal(3, Scenes.window.GetComponentsInChildren<PlayerSearchResultEntry>().Length);
            Window.Hide();
        }

        [Fact]
        public void SearchMessagesAndInvitationRules()
        {
            Window.Show("friends.search");
            var search = Find<PlayerSearchPage>();
            GameFixture.Frames(0.3f);
            _game.ClearRequests();
            // A 32-character input disables the search button, and a click then sends no
            // searchUsers request.
            search.searchInput.text = new string('x', 32);
            search.OnSearchInputValueChanged();
            Assert.False(search.searchButton.interactable);
            search.OnStartSearchClick();

            // an empty message only closes the input, a written one is sent
            var rattler = Scenes.window.GetComponentsInChildren<PlayerSearchResultEntry>().First(e => e.userName.text == "Rattler");
            rattler.OnSendMessageClick();
            // A message of one space only closes the input; nothing is sent.
            rattler.message.text = " ";
            rattler.OnSubmitMessageClick();
            Assert.False(rattler.sendMessageContainer.activeSelf);
            GameFixture.Frames(0.3f);
            Assert.Empty(_game.Requests("searchUsers"));
            Assert.Empty(_game.Requests("sendMessage"));
            rattler.OnSendMessageClick();
            rattler.message.text = "Hi";
            rattler.OnSubmitMessageClick();
            // The written message goes to Rattler, whose userID is 2001.
            Assert.Contains("2001", (string)_game.AwaitRequest("sendMessage")["recipients"]);
            Assert.True(GameFixture.Until(() => !rattler.sendMessageContainer.activeSelf));
            // Clears the search input so the next tests start with an empty one.
            search.searchInput.text = "";
            search.OnSearchInputValueChanged();

            Tab("friends", 0);
            Find<FriendlistPage>().OnAddFriendButtonClick();
            var invitation = Find<InvitationPopup>();
            invitation.OnMailInviteClick();
            // Mail invitation opens a mailto link whose encoded subject and body name the player.
            Assert.StartsWith("mailto:?subject=Join%20me&body=Dusty%20invites%20you", EngineHost.LastOpenedUrl);
            // without a Facebook login the invitation is refused
            invitation.OnFacebookInviteClick();
            Assert.True(GameFixture.Until(() => App.instance.dialog.message.text == "You are not logged in with Facebook."));
            Yes();
            invitation.OnCloseClick();
            Window.Hide();
        }
    }
}
