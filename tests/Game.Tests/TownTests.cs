/*
 * Drives the town's screens through their handlers and checks the texts they show and the requests
 * they send to the fixture's server. Model reads a model from the stub data files and changes a
 * copy. Push sends models as a server event and waits until the client shows them. Answer queues
 * models for the next answer to an action. Sent runs a handler and returns the fields of the new
 * request it caused. The tests share one game, so many of them hide their windows at the end and
 * call Resync to take back the server's models.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.town;
using example;
using prefabs;
using scene;
using scene.ui;
using static Game.Tests.GameFixture;

namespace Game.Tests
{
    // Jobs 6, 7, 8, 9 and 12: the town's buildings, barracks, training, decorations and visits, defense and boosters.
    [Collection("game")]
    public class TownTests
    {
        /// <summary>
        /// Shared across the collection; requests recorded by earlier tests remain in its lists.
        /// </summary>
        private readonly GameFixture _game;

        public TownTests(GameFixture game) { _game = game; }

        private static HeadUpDisplayController Hud => UiController.headUpDisplay;
        private static Dialog DialogBox => App.instance.dialog;

        // A model as the server's data holds it, changed. At version 0 it stands on the client only until its next
        // request, whose answer brings the server's model back.
        private static JObject Model(string name, Action<JObject> change)
        {
            // The file is read again on every call, so changes made in one call never carry over
            // to another.
            var model = JObject.Parse(File.ReadAllText(Path.Combine(ServerStandIn.Root, "stubs", "server", "data", name + ".json")));
            model["version"] = 0;
            change(model);
            return model;
        }

        /// <summary>
        /// Writes each model under its name and replaces any property with the same name. It
        /// returns the same object so callers can use it inline.
        /// </summary>
        private static JObject With(JObject o, (string name, JObject model)[] models)
        {
            foreach (var m in models) o[m.name] = m.model;
            return o;
        }

        // The server pushes models; returns once the client shows them.
        private void Push(Func<bool> shown, params (string, JObject)[] models)
        {
            // The body is a JSON array with one object tagged as a models event, for example
            // [{"$type":"modelsEvent","user":{...}}] for a user model.
            _game.server.Post("push", new JArray(With(new JObject { ["$type"] = "modelsEvent" }, models)).ToString());
            // Until is the fixture's wait. The test fails if the client never shows the pushed
            // models.
            Assert.True(Until(shown));
        }

        // The next answer to the action carries these models.
        private void Answer(string action, params (string, JObject)[] models) =>
            _game.server.Post("next", new JObject { ["action"] = action, ["models"] = With(new JObject(), models) }.ToString());

        // Runs the handler and returns the fields of the request it sent.
        private JObject Sent(string action, Action handler)
        {
            // The count is taken before the handler runs, so requests from earlier tests are not
            // mistaken for this one. Last() then returns the newest.
            int before = _game.Requests(action).Count;
            handler();
            Assert.True(Until(() => _game.Requests(action).Count > before), action + " did not reach the server");
            return _game.Requests(action).Last();
        }

        // The client takes the server's models again.
        private static void Resync()
        {
            bool done = false;
            // Refresh calls back when it is done. The flag lets Until wait for that callback.
            new Refresh().Run(r => done = true);
            Assert.True(Until(() => done));
        }

        // The handler opens the coin shop and sends nothing.
        private void OpensCoinShop(string action, Action handler)
        {
            int before = _game.Requests(action).Count;
            handler();
            // The shop must be open, and the request count unchanged shows the handler sent
            // nothing.
            Assert.True(Page<Shop>("shop").isActiveAndEnabled);
            Assert.Equal(before, _game.Requests(action).Count);
            // The shop is hidden so the next steps see the town again.
            Fullscreen.Hide();
        }

        private static string[] Texts(params UnityEngine.UI.Text[] texts) => texts.Select(t => t.text).ToArray();

        /// <summary>
        /// A missing field gives null in the returned array, so the compare fails on it.
        /// </summary>
        private static string[] Fields(JObject request, params string[] names) => names.Select(n => (string)request[n]).ToArray();

        // Confirms the dialog; it closes or shows the next one.
        private static void Confirm()
        {
            // The message is kept so the wait below also ends when a new dialog replaces this one.
            var message = DialogBox.message.text;
            Assert.True(DialogBox.gameObject.activeSelf);
            DialogBox.btn1.onClick.Invoke();
            Assert.True(Until(() => !DialogBox.gameObject.activeSelf || DialogBox.message.text != message));
        }

        /// <summary>
        /// Builds one job entry as town.next holds it: total equals num, nothing completed, and the
        /// job ends seconds from now. For example, Next(7, "building", "saloon", 4, 600) is a level
        /// 4 saloon that ends in ten minutes.
        /// </summary>
        private static JObject Next(int id, string clazz, string type, int num, int seconds) => JObject.FromObject(new {
            nextID = id, clazz, type, num, total = num, completed = 0,
            dtStart = DateTime.UtcNow, dtEnd = DateTime.UtcNow.AddSeconds(seconds)
        });

        [Fact]
        public void BuildingMenuUpgradesABuildingAndFinishesItForCoins()
        {
            Hud.ShowBuildingMenu("saloon");
            Assert.Equal("Saloon (Level 3)", Hud.buildingMenu._textTitle.text);
            Hud.buildingMenu._btnInfo.onClick.Invoke();
            var page = Page<BuildingUpgradePage>("buildingUpgrade");
            Assert.Equal("Saloon", Scenes.window.titleText.text);
            // The page shows the next level's costs from the server's data: 800 money and twenty
            // minutes.
            Assert.Equal(new[] { "800", "20m 00s", "Upgrade" }, Texts(page.money.value, page.time.value, page.btnUpgrade.label));

            // the answer has the saloon upgrading for ten minutes: the page counts down and offers to finish it for coins
            Answer("upgradeBuilding", ("town", Model("town", t => t["next"] = new JObject { ["7"] = Next(7, "building", "saloon", 4, 600) })));
            // The answer was queued first, so this upgrade request is the one that gets the
            // ten-minute job.
            Assert.Equal("saloon", (string)Sent("upgradeBuilding", page.OnUpgradeClick)["type"]);
            Assert.True(Until(() => page.countdown.isActiveAndEnabled));
            // The time is formatted like "20m 00s" above, so less than ten minutes left starts
            // with 0.
            Assert.StartsWith("0", page.countdown.text);
            // Ten minutes left costs 1 coin here.
            Assert.Equal("Complete for 1 coins", page.btnUpgrade.label.text);

            // While the building is upgrading, the same button asks to finish it, and the dialog
            // shows the coin price.
            page.OnUpgradeClick();
            Assert.Equal("1", DialogBox.coinsNum.text);
            // Confirm is the handler passed to Sent, so the finishNext request is the one the
            // dialog's button sends.
            Assert.Equal("7", (string)Sent("finishNext", Confirm)["nextID"]);
            // its answer brings back the server's town, where nothing is upgrading
            Assert.True(Until(() => page.btnUpgrade.label.text == "Upgrade" && !page.countdown.isActiveAndEnabled));

            // Closing the window and the menu leaves the town as other tests expect it.
            Window.Hide();
            Hud.HideBuildingMenu();
        }

        [Fact]
        public void BuildOverlayBuysMissingWaresWithCoinsOrOpensTheCoinShopWhenCoinsAreShort()
        {
            // Money and coins arrive in one event, so waiting on the coins alone is enough.
            Push(() => Models.user.coin == 2, ("town", Model("town", t => t["wares"]["money"] = 500)),
                ("user", Model("user", u => u["coin"] = 2)));
            Hud.main.bottomLeft.OnShowBuildMenuClick();
            var build = UiController.overlay.build;
            Assert.True(build.isActiveAndEnabled);
            // Keyed by GameObject name, which is the building type.
            var items = build.GetComponentsInChildren<BuildItem>().ToDictionary(i => i.name);
            var main = items["main"];
            // The town hall's next level, 5, costs 1,200 money. With 500 money that is 700 short.
            Assert.Equal(new[] { "Town hall", "Level 5", "1,200" }, Texts(main.titleText, main.levelText, main.money.value));
            Assert.Equal("Gold exchange Level 1 missing", items["goldDepot"].requirementText.text);

            // 700 money short: 3 coins for it, but the player has 2
            main.OnUpgradeClick();
            Assert.Equal("3", DialogBox.coinsNum.text);
            Assert.Equal("Build now?", DialogBox.title.text);
            // With too few coins, confirming opens the coin shop and sends no request.
            OpensCoinShop("buyAndStartBuilding", Confirm);

            // The unchanged user model brings the coins back to 250. The town is not pushed again,
            // so money stays at 500.
            Push(() => Models.user.coin == 250, ("user", Model("user", u => { })));
            main.OnUpgradeClick();
            // Now confirming buys the missing money and starts the town hall ("main").
            Assert.Equal("main", (string)Sent("buyAndStartBuilding", Confirm)["type"]);
            build.OnCloseClick();
            // Brings back the server's town and user, which undoes the pushed money and coins.
            Resync();
        }

        [Fact]
        public void TappedWaresIconsCollectWaresTransportsAndDecorationWares()
        {
            // Keyed by tag.
            var buildings = Controllers.town.buildingList.OfType<WareBuildingController>().ToDictionary(b => b.tag);
            var saloon = buildings["saloon"].waresIcon;
            // The true argument includes inactive children, so the animation's amount text is
            // found while it is hidden.
            var amount = Hud.GetComponentInChildren<TransferWaresAni>(true).amount;
            Assert.True(saloon.gameObject.activeSelf);

            // a full money storage takes nothing
            Push(() => Models.town.wares.money == 5000, ("town", Model("town", t => t["wares"]["money"] = 5000)));
            // Counted so the test can show that the full storage sent no transfer.
            int sent = _game.Requests("transferWares").Count;
            saloon.OnClick(Vector2.zero);
            Assert.Equal("Storage full", DialogBox.title.text);
            // Closes the storage-full dialog.
            Confirm();
            Assert.Equal(sent, _game.Requests("transferWares").Count);
            // Brings money back to the server's 1,200 before the real transfer.
            Resync();

            Answer("transferWares", ("town", Model("town", t => t["wares"]["money"] = 1320)));
            Assert.Equal("saloon", (string)Sent("transferWares", () => saloon.OnClick(Vector2.zero))["type"]);
            // The answer raises money from 1,200 to 1,320, so the animation shows "+120".
            Assert.True(Until(() => amount.isActiveAndEnabled && amount.text == "+120"));

            // a transport unloading at the cattle market
            var cattle = buildings["cattle"].waresIcon;
            // No transport is unloading yet, so the cattle icon is hidden.
            Assert.False(cattle.gameObject.activeSelf);
            // A transport with status "unloading" shows the icon.
            Push(() => cattle.gameObject.activeSelf, ("map", Model("map", m => m["transports"]["cattle"]["status"] = "unloading")));
            Answer("unloadTransport", ("town", Model("town", t => t["wares"]["cattle"] = 60)),
                ("map", Model("map", m => m["transports"]["cattle"]["amount"] = 0)));
            // This request names the ware with "wareType", not "type" as transferWares does.
            Assert.Equal("cattle", (string)Sent("unloadTransport", () => cattle.OnClick(Vector2.zero))["wareType"]);
            Assert.True(Until(() => amount.text == "+20"));

            var decoration = Controllers.town.townDecorations.OfType<VisitableDecorationController>().Single();
            Assert.True(decoration.waresIcon.gameObject.activeSelf);
            // The cattle answer's town kept the file's 1,200 money, so 1,203 shows as "+3".
            Answer("transferDecorationWares", ("town", Model("town", t => t["wares"]["money"] = 1203)));
            // The decoration is sent by its position in the town, not by its ID.
            Assert.Equal("2", (string)Sent("transferDecorationWares", () => decoration.waresIcon.OnClick(Vector2.zero))["decorationPosition"]);
            Assert.True(Until(() => amount.text == "+3"));
            Resync();
        }

        [Fact]
        public void MoneyPageShowsProductionAndStorage()
        {
            Hud.main.bottomLeft.OnShowWindowClick("money");
            var page = Page<MoneyPage>("money");
            Assert.Equal("Money overview", Scenes.window.titleText.text);
            Assert.Equal("300 per hour", page.productionText.text);
            Assert.Equal("1,200 / 5,000", page.storageText.text);
            // 1,200 of 5,000 is 0.24. The expected text is formatted with P0 here too, so the
            // culture in use decides it.
            Assert.Equal(0.24f.ToString("P0"), page.storagePercent.text);
            // Compared to three decimal places.
            Assert.Equal(0.24f, page.storageDisplay.fillAmount, 3);
            // Single() requires the saloon to be the only money building listed.
            var saloon = page.moneyInfoContainer.GetComponentsInChildren<MoneyInfoItem>().Single();
            // The saloon at level 3 produces 300 per hour, which matches the town total above.
            Assert.Equal(new[] { "Saloon", "3", "300 per hour", "120 / 600" },
                Texts(saloon.buildingName, saloon.levelText, saloon.productionDisplay, saloon.storageText));
            Window.Hide();
        }

        [Fact]
        public void NextListFinishesAJobForCoinsAndClosesWhenNoneAreLeft()
        {
            // Two jobs: the saloon to level 4 ending in 600 seconds, and five troopers ending in
            // 5,400 seconds.
            Push(() => Models.town.next.Count == 2, ("town", Model("town", t => t["next"] = new JObject {
                ["7"] = Next(7, "building", "saloon", 4, 600), ["8"] = Next(8, "unitBattle", "trooper", 5, 5400) })));
            Hud.main.bottomLeft.OnShowWindowClick("nextList");
            var rows = Page<NextListPage>("nextList").GetComponentsInChildren<NextListItem>();
            // 600 seconds cost 1 coin; below, 5,400 seconds cost 2.
            Assert.Equal(new[] { "Building", "Saloon", "Level 4", "Complete for 1 coins" },
                Texts(rows[0]._textClass, rows[0]._textType, rows[0]._textValue, rows[0]._textComplete));
            Assert.Equal(new[] { "Offense units", "5 units", "Complete for 2 coins" },
                Texts(rows[1]._textClass, rows[1]._textValue, rows[1]._textComplete));

            // short of coins, the coin shop opens
            Push(() => Models.user.coin == 1, ("user", Model("user", u => u["coin"] = 1)));
            // With 1 coin the 2-coin trooper job opens the shop. The 1-coin saloon job below is
            // still affordable.
            OpensCoinShop("finishNext", rows[1].Complete);

            // the answer brings the server's town, where no job runs: the list closes
            Assert.Equal("7", (string)Sent("finishNext", rows[0].Complete)["nextID"]);
            // With no job left, the list window closes itself.
            Assert.True(Until(() => !Window.IsVisible()));
            Assert.Empty(Models.town.next);
        }

        [Fact]
        public void BarracksRecruitUnits()
        {
            // The menu is taken before it is shown; the same instance serves every building.
            var menu = Hud.buildingMenu;
            Hud.ShowBuildingMenu("barracks");
            menu._btnBarracks.onClick.Invoke();
            Assert.Equal("Barracks", Scenes.window.titleText.text);
            var rows = Page<Barracks>("barracks").GetComponentsInChildren<BarracksRecruit>();
            Assert.Equal(new[] { "Offense", "35 | 50", "0", "Defense", "27 | 37" },
                Texts(rows[0].title, rows[0].unitCount, rows[0].nextCount, rows[1].title, rows[1].unitCount));
            // The slider starts at 0, so there is nothing to recruit.
            Assert.False(rows[0].recruitButton.interactable);

            rows[0].slider.value = 5;
            rows[0].OnSliderChange();
            // Five offense units cost 150 money and five minutes, so each costs 30 and one minute.
            Assert.Equal(new[] { "150", "05m 00s", "Recruit" }, Texts(rows[0].money.value, rows[0].time.value, rows[0].recruitButton.label));
            // the answer: five troopers in training, ten more recruitable
            Answer("recruitUnits", ("town", Model("town", t => {
                t["next"] = new JObject { ["9"] = Next(9, "unitBattle", "trooper", 5, 300) };
                t["recruitableUnits"]["battle"] = 10;
            })));
            // The offense row sends class "battle".
            Assert.Equal(new[] { "battle", "5" }, Fields(Sent("recruitUnits", rows[0].OnRecruitClick), "class", "num"));
            // The answered job's five troopers show as in training.
            Assert.True(Until(() => rows[0].nextCount.text == "5"));
            // Both figures drop by the five in training (35 | 50 becomes 30 | 45), and the chosen
            // number resets to 0.
            Assert.Equal(new[] { "30 | 45", "0" }, Texts(rows[0].unitCount, rows[0].num));

            Window.Hide();
            Hud.HideBuildingMenu();
            Resync();
        }

        [Fact]
        public void BarracksPayMissingMoneyWithCoinsAndShowServerErrors()
        {
            // 100 money is less than the 125 five defense units cost, so recruiting asks for
            // coins.
            Push(() => Models.town.wares.money == 100, ("town", Model("town", t => t["wares"]["money"] = 100)));
            Hud.main.middleLeft.OnUnitsClick();
            var defense = Page<Barracks>("barracks").GetComponentsInChildren<BarracksRecruit>()[1];
            defense.slider.value = 5;
            defense.OnSliderChange();
            Assert.Equal("125", defense.money.value.text);
            // A raw answer with status code 4 and a message. The client shows the message in a
            // dialog.
            _game.server.Post("next", "{\"action\": \"buyAndStartUnits\", \"statusCode\": 4, \"msg\": \"The barracks are busy.\"}");
            defense.OnRecruitClick();
            Assert.Equal("Recruit now?", DialogBox.title.text);
            // Defense units are sent as class "defense".
            Assert.Equal(new[] { "defense", "5" }, Fields(Sent("buyAndStartUnits", Confirm), "class", "num"));
            Assert.True(Until(() => DialogBox.message.text == "The barracks are busy."));
            Confirm();
            // After the error the button can be used again.
            Assert.True(defense.recruitButton.interactable);
            Window.Hide();
            Resync();
        }

        [Fact]
        public void TrainingSpendsFreePointsAndSavesThem()
        {
            Hud.ShowBuildingMenu("shootingrange");
            Hud.buildingMenu._btnTraining.onClick.Invoke();
            var skills = Page<Training>("training").skillManager;
            // The free points text holds markup, so the number is matched between closing and
            // opening tags.
            Assert.Contains(">2<", skills.freePoints.text);
            var trooper = skills.navigation[0];
            Assert.Equal(new[] { "Trooper", "+2%", "+1%", "--" },
                Texts(trooper.title, trooper.powerBonus, trooper.healthBonus, trooper.medEvacBonus));

            trooper.OnClick();
            // One point goes to power: +2% becomes +3%, and free points drop from 2 to 1.
            skills.OnPowerUpClick();
            Assert.Equal("+3%", skills.powerDisplay.text);
            Assert.Contains(">1<", skills.freePoints.text);
            Assert.True(skills.saveButton.interactable);
            Answer("setTraining", ("town", Model("town", t => t["training"]["trooper"]["power"] = 3)));
            // The "params" field is itself a JSON string, so it is parsed again.
            var training = JObject.Parse((string)Sent("setTraining", skills.OnSaveButtonClick)["params"]);
            Assert.Equal(3, (int)training["trooper"]["power"]);
            // The request holds six top-level entries, not only the changed trooper.
            Assert.Equal(6, training.Count);
            // Once the answer arrives, nothing is left unsaved, so saving is disabled again.
            Assert.True(Until(() => !skills.saveButton.interactable));
            Assert.Equal("+3%", trooper.powerBonus.text);
            // The spent point stays spent after the save.
            Assert.Contains(">1<", skills.freePoints.text);

            Page<Training>("training").OnCloseClick();
            Hud.HideBuildingMenu();
            Resync();
        }

        [Fact]
        public void TrainingResetsAUnitForMoneyAndAllForCoinsWhenMoneyIsShort()
        {
            Hud.main.middleLeft.OnTrainingClick();
            var skills = Page<Training>("training").skillManager;
            skills.navigation[0].OnClick();
            // an hour's income is 300: a unit's reset costs 4 hours, all 10
            Assert.Equal(new[] { "1,200", "3,000" }, Texts(skills.resetUnitCosts.value, skills.resetAllCosts.value));
            // a reset drops the unsaved points too: all five are free again
            var untrained = Model("town", t => t["training"]["trooper"] = new JObject { ["power"] = 0, ["health"] = 0, ["medEvac"] = 0 });
            // An unsaved point is spent first, to show that the reset drops it as well.
            skills.OnPowerUpClick();
            Answer("buyTrainingReset", ("town", untrained));
            Assert.Equal("trooper", (string)Sent("buyTrainingReset", skills.OnResetUnitClick)["type"]);
            // The answered town has the trooper untrained, so the display shows "--".
            Assert.True(Until(() => skills.powerDisplay.text == "--"));
            Assert.Contains(">5<", skills.freePoints.text);

            // Takes back the server's town, with the trooper trained again, so the full reset has
            // something to undo.
            Resync();
            skills.OnPowerUpClick();
            skills.OnResetAllClick();
            Assert.Equal("Reset now?", DialogBox.title.text);
            // With 1,200 money the 3,000 full reset falls short, and the dialog offers it for 6
            // coins.
            Assert.Equal("6", DialogBox.coinsNum.text);
            Answer("buyAndStartTrainingReset", ("town", untrained));
            // A full reset sends type "all".
            Assert.Equal("all", (string)Sent("buyAndStartTrainingReset", Confirm)["type"]);
            Assert.True(Until(() => skills.powerDisplay.text == "--"));
            Assert.Contains(">5<", skills.freePoints.text);
            // Closing the page and resyncing leaves the trooper's training as the server has it.
            Page<Training>("training").OnCloseClick();
            Resync();
        }

        [Fact]
        public void BuildOverlayBuysPutsUpAndTakesDownDecorations()
        {
            // Removing ID 1 from the inventory makes the trough unowned.
            Push(() => !Models.user.townDecorationInventory.ContainsKey(1),
                ("user", Model("user", u => ((JObject)u["townDecorationInventory"]).Remove("1"))));
            // The trough is found by decoration ID 1. It stays hidden while it is not owned.
            var trough = Controllers.town.townDecorations.Single(d => d.decorationID == 1);
            Assert.False(trough.gameObject.activeSelf);
            var build = UiController.overlay.build;
            Hud.main.bottomLeft.OnShowBuildMenuClick();
            build.OnTabClick("decorations");
            var items = build.GetComponentsInChildren<DecorationItem>();
            Assert.Equal(new[] { "Water trough", "Trading post" }, items.Select(i => i.titleText.text));
            // The trough costs 500 money.
            Assert.Equal("500", items[0].costs.value.text);

            // the answer brings the server's user, who owns the trough and has it up
            Assert.Equal("1", (string)Sent("buyTownDecoration", items[0].OnClick)["id"]);
            // No answer was queued, so the server's user arrives owning the trough with it put up.
            // The button then offers to take it down.
            Assert.True(Until(() => items[0].btnActivate.gameObject.activeSelf && trough.gameObject.activeSelf));
            Assert.Equal("Take down", items[0].btnActivateText.text);

            // The value false means the trough is owned but not put up.
            Answer("deactivateTownDecoration", ("user", Model("user", u => u["townDecorationInventory"]["1"] = false)));
            Assert.Equal("1", (string)Sent("deactivateTownDecoration", items[0].OnClick)["id"]);
            Assert.True(Until(() => items[0].btnActivateText.text == "Put up"));
            Assert.False(trough.gameObject.activeSelf);
            // No answer is queued, so the server's user has it put up again.
            Assert.Equal("1", (string)Sent("activateTownDecoration", items[0].OnClick)["id"]);
            Assert.True(Until(() => trough.gameObject.activeSelf));

            // The overlay is switched back to the buildings tab before closing, the tab the other
            // build test uses.
            build.OnTabClick("buildings");
            build.OnCloseClick();
        }

        [Fact]
        public void VisitorsOfADecorationAreVisitedAndTheirDecorationWaresBought()
        {
            var decoration = Controllers.town.townDecorations.OfType<VisitableDecorationController>().Single();
            // Opening the list sends getVisitors for this decoration, ID 2.
            decoration.OnClickShowVisitors();
            var page = Page<VisitorsPage>("visitors");
            Assert.Equal("Visitors of Trading post", Scenes.window.titleText.text);
            // The scroller appears once the visitors have arrived.
            Assert.True(Until(() => page.scroller.gameObject.activeSelf));
            Assert.Equal("2", (string)_game.Requests("getVisitors").Last()["decorationID"]);
            var entries = page.scroller.GetComponentsInChildren<VisitorEntry>();
            Assert.Equal(new[] { "Mabel", "Clem" }, entries.Select(e => e.visitorName.text));

            // a visit to Mabel's town, where the trading post offers its wares
            entries[0].OnButtonClick();
            var fader = Controllers.town.cameraController.screenFader.gameObject;
            // The visit is complete when the exit button shows and the fader is gone.
            Assert.True(Until(() => Hud.exitTown.activeSelf && !fader.activeSelf));
            // The town now belongs to the first visitor in the list.
            Assert.Equal("Mabel", Controllers.town.GetOwner().name);
            Assert.True(decoration.visitIcon.activeSelf);
            decoration.visitIcon.GetComponent<VisitIcon>().OnClick();
            var wares = Page<VisitDecorationPage>("visitDecoration").GetComponentsInChildren<VisitDecorationWare>();
            Assert.Equal(new[] { "Buy cattle", "10" }, Texts(wares[0].headline, wares[0].price));
            // The request names the visited user, the decoration and the ware.
            Assert.Equal(new[] { "1002", "2", "cattle" },
                Fields(Sent("buyDecorationWare", wares[0].OnBuyButtonClicked), "userID", "decorationID", "wareType"));
            // A bought ware starts a countdown until it is ready.
            Assert.True(Until(() => wares[0].countdownContainer.activeSelf));
            Assert.StartsWith("Ready in ", wares[0].countdownText.text);

            // short of money, the rest is paid in coins
            Push(() => Models.town.wares.money == 2, ("town", Model("town", t => t["wares"]["money"] = 2)), ("wares", Model("wares", w => { })));
            // The second ware (gold) costs more than the 2 money held, so the dialog asks to pay
            // the rest in coins.
            wares[1].OnBuyButtonClicked();
            Assert.Equal("Visit now?", DialogBox.title.text);
            Assert.Equal("gold", (string)Sent("buyAndStartDecorationWare", Confirm)["wareType"]);

            // back home, the visitors list opens again
            Window.Hide();
            // Returns to the previous view, the player's own town.
            GameController.instance.OnLastViewInstantClick();
            // Returning home reopens the visitors page that started the visit.
            Assert.True(Until(() => !Hud.exitTown.activeSelf && page.isActiveAndEnabled));
            Window.Hide();
        }

        // Opens the town defense from the fort's menu; returns once the camera has panned.
        private static battle.defense.BattleDefenseController OpenDefense()
        {
            Hud.ShowBuildingMenu("defense");
            Hud.buildingMenu._btnDefense.onClick.Invoke();
            var defense = Controllers.town.battleController.battleDefense;
            // The camera must stop panning before positions are clicked.
            Assert.True(Until(() => defense.isActiveAndEnabled && !Controllers.town.GetCamera().IsAnimating()));
            return defense;
        }

        /// <summary>
        /// Pans back from the defense view and waits until the defense is hidden and the camera is
        /// still.
        /// </summary>
        private static void CloseDefense()
        {
            GameController.instance.OnLastViewPanClick();
            Assert.True(Until(() => !Controllers.town.battleController.battleDefense.gameObject.activeSelf
                && !Controllers.town.GetCamera().IsAnimating()));
        }

        [Fact]
        public void DefensePositionsAreFilledAndSaved()
        {
            var defense = OpenDefense();
            // The plate starts at 27 with 0 shown as current.
            Assert.Equal(new[] { "27", "0" }, Texts(defense.ownNamePlate.start, defense.ownNamePlate.current));
            // This image shows the defense as saved.
            Assert.True(defense.saveStateImage.activeSelf);

            // the gatling gunners leave position 2
            defense.positions[1].OnClick();
            var page = Page<BattleDefenseUnitPage>("battleDefenseUnit");
            Assert.True(page.isActiveAndEnabled);
            // The slider runs from 0 to 8 and starts at the 8 gunners placed there.
            Assert.Equal(new[] { 0f, 8f, 8f }, new[] { page.slider.minValue, page.slider.maxValue, page.slider.value });
            page.slider.value = 0;
            page.OnSliderChange();
            page.OnSaveSetupClick();
            // Saving the setup closes the page, counts the 8 freed units and marks the defense as
            // unsaved.
            Assert.False(Window.IsVisible());
            Assert.Equal("8", defense.ownNamePlate.current.text);
            Assert.False(defense.saveStateImage.activeSelf);

            // a free position offers the first free type, the gatling gunners, with their odds against each offense unit
            defense.positions[4].OnClick();
            // Position 4 gives a +5% effect.
            Assert.Equal("+5%", page.positionEffectValue.text);
            var icons = page.damageMatrix.icons.ToDictionary(i => i.unitType);
            Assert.Equal(new[] { "1.1 : 1", "1 : 1.1", "1 : 1.8" },
                Texts(icons["trooper"].ratioText, icons["engineer"].ratioText, icons["specops"].ratioText));
            // The best odds, 1.1 : 1, are green; the worst, 1 : 1.8, are red.
            Assert.Equal(Color.green, icons["trooper"].unitIcon.color);
            Assert.Equal(Color.red, icons["specops"].unitIcon.color);
            // 16 : 17 lies 87 % of the way from the lowest odds, 11 : 20, to even
            Assert.Equal(Color.Lerp(Color.red, Color.yellow, (16f / 17 - 0.55f) / 0.45f), icons["engineer"].unitIcon.color);
            // All 8 gunners go to position 4.
            page.slider.value = 8;
            page.OnSliderChange();
            page.OnSaveSetupClick();

            // the answer: the gunners and the sharpshooters' empty slot swapped places
            Answer("setTownDefense", ("town", Model("town", t => { t["defensePositions"]["gunner"] = 4; t["defensePositions"]["sniper"] = 1; })));
            // The "params" field is a JSON string, parsed again to compare its structure.
            var request = JObject.Parse((string)Sent("setTownDefense", defense.OnSaveDefenseClick)["params"]);
            // The gunners moved from position 1 to 4. The other units keep their places, and no
            // booster is set.
            Assert.Equal(JObject.Parse("{'_units': {'trooper2': 15, 'support2': 4, 'gunner': 8}, "
                + "'_positions': {'trooper2': 0, 'support2': 2, 'gunner': 4}, '_boosters': []}"), request, JToken.EqualityComparer);
            // The answer arrives and the defense is marked as saved again.
            Assert.True(Until(() => defense.saveStateImage.activeSelf));
            CloseDefense();
            Resync();
        }

        [Fact]
        public void DefenseBoostersAreBoughtAndSaved()
        {
            var defense = OpenDefense();
            // The first booster button is the barricades, which none are held of.
            var barricades = defense.booster.boosterButtons[0];
            Assert.Equal("0", barricades.amount.text);

            // none held: the buy page opens
            barricades.OnClick();
            var page = Page<BattleBoosterPage>("battleBooster");
            Assert.True(page.isActiveAndEnabled);
            Assert.Equal(new[] { "Barricades", "Barricades for one battle.", "10" },
                Texts(Scenes.window.titleText, page.description, page.coinAmount));
            // Three charges at 10 coins each come to 30.
            page.slider.value = 3;
            page.OnSliderChange();
            Assert.Equal("30", page.coinAmount.text);

            Answer("buyBoosterItem", ("user", Model("user", u => u["boosterItems"]["powerDefensive"] = 3)));
            // Barricades are bought as type "powerDefensive" with 3 charges.
            Assert.Equal(new[] { "powerDefensive", "3" }, Fields(Sent("buyBoosterItem", page.OnBuyBoosterClick), "type", "charges"));
            Assert.True(Until(() => !Window.IsVisible() && barricades.amount.text == "3"));

            // With charges held, a click turns the booster on instead of opening the buy page.
            barricades.OnClick();
            Assert.True(barricades.activeMark.activeSelf);
            // Turning a booster on marks the defense as unsaved.
            Assert.False(defense.saveStateImage.activeSelf);
            Answer("setTownDefense", ("town", Model("town", t => t["defenseBoosters"] = new JArray("powerDefensive"))));
            var saved = JObject.Parse((string)Sent("setTownDefense", defense.OnSaveDefenseClick)["params"]);
            // The saved boosters are sent under "_boosters".
            Assert.Equal(new[] { "powerDefensive" }, saved["_boosters"].Values<string>());
            Assert.True(Until(() => defense.saveStateImage.activeSelf));
            // reopened, the saved booster is still on and saved
            CloseDefense();
            // Reopening reads the server's answered town, which holds the booster.
            OpenDefense();
            Assert.True(barricades.activeMark.activeSelf);
            Assert.True(defense.saveStateImage.activeSelf);
            CloseDefense();
            Resync();
        }

        [Fact]
        public void DefenseAsksForUnitsAndCoinsItLacks()
        {
            // the booster page takes numbers up to its maximum, 10; short of coins it opens the coin shop
            Push(() => Models.user.coin == 20, ("user", Model("user", u => u["coin"] = 20)));
            var defense = OpenDefense();
            defense.booster.boosterButtons[1].OnClick();
            var page = Page<BattleBoosterPage>("battleBooster");
            page.input.text = "50";
            page.OnInputChange();
            page.input.text = "x";
            page.OnInputChange();
            // "50" is capped at 10, and "x" leaves the count at 10, so the price is 100 coins.
            Assert.Equal("100", page.coinAmount.text);
            // 20 coins are short of 100, so buying opens the coin shop.
            OpensCoinShop("buyBoosterItem", page.OnBuyBoosterClick);
            Window.Hide();

            // without defense units no position opens
            Push(() => UnitClass.DEFENSE.GetUnitCount() == 0, ("town", Model("town", t => {
                // Every defense unit count in the town is set to 0.
                foreach (var unit in ((JObject)t["defenseUnits"]).Properties()) unit.Value = 0;
            })));
            // With no defense units, the click shows a dialog and opens no page.
            defense.positions[3].OnClick();
            Assert.False(Window.IsVisible());
            Assert.Equal("You have no defense units.", DialogBox.message.text);
            Confirm();
            CloseDefense();
            // Takes back the server's defense units and coins.
            Resync();
        }
    }
}
