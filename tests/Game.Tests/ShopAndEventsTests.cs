using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.map;
using drataVio.town;
using evbetia.core.payment;
using example;
using prefabs;
using scene;
using scene.ui;

namespace Game.Tests
{
    // Jobs 23 (shop and payment), 26 (special events and the happening region) and 29 (intro and cutscenes).
    [Collection("game")]
    public class ShopAndEventsTests
    {
        /// <summary>
        /// The Google store's order JSON. It must reach the server unchanged as receiptJsonString.
        /// </summary>
        private const string GOOGLE_JSON = "{\"orderId\":\"GPA.1\",\"productId\":\"com.seal.red.coins_small\"}";
        private readonly GameFixture _game;

        public ShopAndEventsTests(GameFixture game) { _game = game; }

        // Merges members into the server's models and fetches them with a round trip.
        private void SetModels(string json)
        {
            _game.server.Post("models", json);
            var done = false;
            // Waiting for Refresh to finish means Models already holds the merged data when
            // SetModels returns. That is why later asserts can check it without Until.
            new Refresh().Run(r => done = true);
            Assert.True(GameFixture.Until(() => done));
        }

        // Pushes the payment model of the start (changed by change) as a newer version.
        private void PushPayment(Action<JObject> change = null)
        {
            // Takes the payment member from the first entry of the initApp stub. Its version is
            // set to one more than the client's, so if Models.payment.version is 3 the pushed
            // model is version 4. The wait at the end finishes only once the client has taken it.
            var payment = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(ServerStandIn.Root, "stubs", "server", "data", "events", "initApp.json")))[0]["payment"];
            var version = Models.payment.version + 1;
            payment["version"] = version;
            change?.Invoke(payment);
            _game.server.Post("push", new JArray(new JObject { ["$type"] = "modelsEvent", ["payment"] = payment }).ToString());
            Assert.True(GameFixture.Until(() => Models.payment.version == version));
        }

        // Unity IAP's receipt: the store's name and its payload.
        private static string Receipt(string store, string payload) =>
            JsonConvert.SerializeObject(new { Store = store, TransactionID = "T-" + store, Payload = payload });

        /// <summary>
        /// Opens the coin shop from the HUD's top-left button and waits until its three coin packs
        /// are built.
        /// </summary>
        private static Shop OpenCoinShop()
        {
            UiController.headUpDisplay.main.topLeft.OnShowCoinShopClick();
            var shop = GameFixture.Page<Shop>("shop");
            Assert.True(GameFixture.Until(() => shop.GetComponentsInChildren<ShopItemCoins>().Length == 3));
            return shop;
        }

        /// <summary>
        /// Finds a coin pack by product ID. First throws if the shop has no such pack.
        /// </summary>
        private static ShopItemCoins Pack(Shop shop, string productID) =>
            shop.GetComponentsInChildren<ShopItemCoins>().First(i => i.GetModel().GetProductID() == productID);

        /// <summary>
        /// Selects the item so the detail view shows it, then presses the detail view's buy button.
        /// </summary>
        private static void Buy(Shop shop, IShopItem item)
        {
            item.OnClick();
            shop.detailView.OnBuyClick();
        }

        [Fact]
        public void CoinsArePaidInTheStoreAndCompletedOnceTheServerAcceptedTheReceipt()
        {
            var shop = OpenCoinShop();
            Assert.Contains("100 coins", GameFixture.Texts());
            Assert.Contains(StandInStore.DefaultPrice, GameFixture.Texts());
            Assert.True(shop.detailView.gameObject.activeSelf);

            // Sets the server's coin balance before the purchase, so the payment answer carries
            // 350 coins back to the shop.
            _game.server.Post("models", "{\"user\": {\"coin\": 350}}");
            // Delays the payment answer by 1.5 s. This gives time to check that the store
            // transaction is not yet confirmed while the server has not answered.
            _game.server.Post("next", "{\"action\": \"payGooglePayment\", \"delayMs\": 1500}");
            // The next store purchase succeeds with a Google Play receipt. Its payload wraps the
            // order JSON and its signature, which the client splits into two request fields.
            StandInStore.SucceedNextPurchase(Receipt(GooglePlay.Name, JsonConvert.SerializeObject(new { json = GOOGLE_JSON, signature = "c2ln" })));
            var completed = StandInStore.Confirmed.Count;
            Buy(shop, Pack(shop, "coins_small"));
            var pay = _game.AwaitRequest("payGooglePayment");
            Assert.Equal(GOOGLE_JSON, (string)pay["receiptJsonString"]);
            Assert.Equal("c2ln", (string)pay["signature"]);
            // The server has not answered yet, so no transaction has been confirmed with the
            // store.
            Assert.Equal(completed, StandInStore.Confirmed.Count);

            // Once the payment answer arrives, exactly one more transaction is confirmed, and it
            // is for coins_small.
            Assert.True(GameFixture.Until(() => StandInStore.Confirmed.Count == completed + 1));
            Assert.Equal("coins_small", StandInStore.Confirmed.Last().definition.id);
            Assert.Equal("350", shop.userCoins.text);
            Fullscreen.Hide();
            // Sets the balance back to 250 for the tests that follow.
            SetModels("{\"user\": {\"coin\": 250}}");
        }

        [Fact]
        public void UnpaidPurchasesSendNothingAndEachStoresReceiptReachesTheServerAsItsActionTakesIt()
        {
            var shop = OpenCoinShop();
            _game.ClearRequests();
            var completed = StandInStore.Confirmed.Count;
            // No purchase success is queued, so the store does not pay. The pack shows its loading
            // state, and after 0.5 s no pay action appears in the request log.
            Buy(shop, Pack(shop, "coins_bag"));
            Assert.True(Pack(shop, "coins_bag").loading.gameObject.activeSelf);
            GameFixture.Frames(0.5f);
            Assert.DoesNotContain(JArray.Parse(_game.server.Get("requests")), r => ((string)r["action"]).StartsWith("pay"));

            // An App Store receipt's payload is sent as is, in the receipt field of
            // payApplePayment.
            StandInStore.SucceedNextPurchase(Receipt(AppleAppStore.Name, "TUlJVGFwcGxl"));
            Buy(shop, Pack(shop, "coins_bag"));
            Assert.Equal("TUlJVGFwcGxl", (string)_game.AwaitRequest("payApplePayment")["receipt"]);
            // An Amazon receipt's payload is JSON. Its userId and receiptId become amazonUserID
            // and receiptID in payAmazonPayment.
            StandInStore.SucceedNextPurchase(Receipt(AmazonApps.Name, JsonConvert.SerializeObject(new { isSandbox = false, userId = "amzn-1", receiptId = "r-9" })));
            Buy(shop, Pack(shop, "coins_bag"));
            var amazon = _game.AwaitRequest("payAmazonPayment");
            Assert.Equal(("amzn-1", "r-9"), ((string)amazon["amazonUserID"], (string)amazon["receiptID"]));
            Assert.True(GameFixture.Until(() => StandInStore.Confirmed.Count == completed + 2));

            // a receipt the server rejects leaves the transaction pending
            _game.server.Post("next", "{\"action\": \"payGooglePayment\", \"statusCode\": 2}");
            StandInStore.SucceedNextPurchase(Receipt(GooglePlay.Name, JsonConvert.SerializeObject(new { json = GOOGLE_JSON, signature = "YmFk" })));
            Buy(shop, Pack(shop, "coins_bag"));
            _game.AwaitRequest("payGooglePayment");
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf));
            Assert.Equal(completed + 2, StandInStore.Confirmed.Count);
            App.instance.dialog.btn1.onClick.Invoke();
            Assert.True(GameFixture.Until(() => !App.instance.dialog.gameObject.activeSelf));
            Fullscreen.Hide();
        }

        [Fact]
        public void PremiumDurationAndSkinItemsAreBoughtAndASkinWornFromTheDetailPane()
        {
            // The general shop opens on the premium tab with jobExtra selected, as the description
            // check shows.
            UiController.headUpDisplay.main.bottomRight.OnOpenShopClick();
            var shop = GameFixture.Page<Shop>("shop");
            var detail = shop.detailView;
            Assert.True(GameFixture.Until(() => detail.gameObject.activeSelf && detail.description.text == "One more builder for good."));
            // The server is told to mark jobExtra as owned, so the buy answer shows it as active
            // and hides the buy button.
            _game.server.Post("models", "{\"user\": {\"premiumItems\": {\"jobExtra\": true}}}");
            detail.OnBuyClick();
            Assert.Equal("jobExtra", (string)_game.AwaitRequest("buyPremiumItem")["type"]);
            var jobExtra = shop.GetComponentsInChildren<ShopItemPremium>().First(i => i.IsSelected());
            Assert.True(GameFixture.Until(() => jobExtra.txtActive.gameObject.activeSelf && !detail.button.gameObject.activeSelf));

            shop.OnTabClick("shop_durationItems");
            Assert.Equal("Your buildings earn more money while it lasts.", detail.description.text);
            detail.OnBuyClick();
            Assert.Equal("moneyBoost", (string)_game.AwaitRequest("buyDurationItem")["type"]);
            // a destroyed item's countdown stops with it
            var boost = UnityEngine.Object.Instantiate(shop.GetComponentInChildren<ShopPageDurationItems>().itemPrefab);
            boost.Init(new DurationItemModel(Models.con.durationItems["moneyBoost"]));
            UnityEngine.Object.Destroy(boost.gameObject);
            boost.endDuration.text = "";
            GameFixture.Frames(1.2f);
            Assert.Equal("", boost.endDuration.text);

            // skins are listed from the highest sort; a bought skin is worn with the same button
            shop.OnTabClick("shop_skins");
            Assert.Equal("Cavalry uniforms: a better field doctor.", detail.description.text);
            Assert.Equal("Buy", detail.buttonText.text);
            // With cavalry owned but mapped to false, the same button offers Wear. With cavalry
            // mapped to true, pressing it sends activateSkinItem and the button hides.
            _game.server.Post("models", "{\"user\": {\"skinItems\": {\"cavalry\": false}}}");
            detail.OnBuyClick();
            Assert.Equal("cavalry", (string)_game.AwaitRequest("buySkinItem")["type"]);
            Assert.True(GameFixture.Until(() => detail.buttonText.text == "Wear"));
            _game.server.Post("models", "{\"user\": {\"skinItems\": {\"cavalry\": true}}}");
            detail.OnBuyClick();
            Assert.Equal("cavalry", (string)_game.AwaitRequest("activateSkinItem")["type"]);
            Assert.True(GameFixture.Until(() => !detail.button.gameObject.activeSelf));
            Assert.Equal("cavalry", Models.user.currentSkin);
            Fullscreen.Hide();
            // Clears the bought premium and skin items so later tests see the shop unbought.
            SetModels("{\"user\": {\"premiumItems\": {}, \"skinItems\": {}}}");
        }

        [Fact]
        public void BoughtCollectionIsCollectedAndAPaymentOfferShowsUntilItEnds()
        {
            // Product index 2 is given a bought date and a next-collection time that has already
            // passed, so the coins_collection pack shows COLLECT. A bonus offer ending an hour
            // from now is added.
            PushPayment(p => {
                p["products"][2]["dtBought"] = "@now-86400";
                p["products"][2]["dtNextCollection"] = "@now-60";
                p["offer"] = new JObject { ["offerID"] = 7, ["percent"] = 50, ["maxBonus"] = 100, ["type"] = "bonus", ["dtEnd"] = "@now+3600" };
            });
            var shop = OpenCoinShop();
            var collection = Pack(shop, "coins_collection");
            Assert.Equal("COLLECT", collection.buttonText.text);
            collection.OnClick();
            Assert.Equal("coins_collection", (string)_game.AwaitRequest("collectCollection")["productID"]);
            Fullscreen.Hide();

            // The offer button comes from the offer in the pushed payment.
            var offer = UnityEngine.Object.FindObjectOfType<PaymentOfferToggler>();
            Assert.True(offer.offerButton.gameObject.activeSelf);
            offer.OnOfferButtonClick();
            var special = GameFixture.Page<PaymentSpecial>("paymentSpecial");
            Assert.True(GameFixture.Until(() => special.isActiveAndEnabled));
            Assert.Equal("100%", special.percent.text);
            Assert.Contains("100% more coins", special.text.text);
            // Clicking the offer content closes the special page and shows the shop.
            special.OnContentClick();
            Assert.True(GameFixture.Until(() => shop.isActiveAndEnabled && !special.isActiveAndEnabled));

            // the offer ends: its page closes and its button hides
            Fullscreen.Show("paymentSpecial");
            // Pushes the starting payment with no changes, which has no offer. The open offer page
            // must close and the offer button must hide.
            PushPayment();
            Assert.True(GameFixture.Until(() => !special.isActiveAndEnabled && !offer.offerButton.gameObject.activeSelf));
            Fullscreen.Hide();
        }

        [Fact]
        public void ShortCoinsOpenTheCoinShopAndPaypalOpensItsApprovalPage()
        {
            _game.ClearRequests();
            // The price is one coin more than the balance, so the confirm dialog leads to the coin
            // shop instead of buying.
            Dialog.ConfirmBuy(Models.user.coin + 1, new BuyDurationItem(new ActionButton(), "pvpProtection"));
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf));
            App.instance.dialog.btn1.onClick.Invoke();
            var shop = GameFixture.Page<Shop>("shop");
            // The shop must be open on the page tagged shop_coins, and no buyDurationItem may be
            // sent.
            Assert.True(GameFixture.Until(() => shop.isActiveAndEnabled && shop.pages.Single(p => p.activeSelf).CompareTag("shop_coins")));
            GameFixture.Frames(0.3f);
            Assert.Empty(_game.Requests("buyDurationItem"));
            Fullscreen.Hide();

            // the PayPal controller creates the payment on the server and opens its approval page
            var paypal = new PaypalPaymentController();
            paypal.PurchaseProduct("coins_bag");
            var create = _game.AwaitRequest("createPaypalPayment");
            // With no offer active, the offer ID sent is "0".
            Assert.Equal(("coins_bag", "0"), ((string)create["productID"], (string)create["offerID"]));
            Assert.True(GameFixture.Until(() => EngineHost.LastOpenedUrl == "http://127.0.0.1:" + _game.server.port + "/files/approval.html"));
        }

        [Fact]
        public void XmasRewardIsClaimedOnceTheServerReportsEnoughStars()
        {
            Assert.True(GameController.instance.intro.specialEvents.xmas.eventObject.activeSelf);
            Window.Show("xmasEvent");
            var page = GameFixture.Page<XmasEventPage>("xmasEvent");
            // The starting data has 3 of 10 stars (the same values restored at the end), so 10 - 3
            // = 7 stars are still needed and the claim button is disabled.
            Assert.True(GameFixture.Until(() => GameFixture.Shows("7 stars still needed.")));
            Assert.False(page.claimButton.interactable);

            // At 10 of 10 stars the page reports the reward as ready. SetModels has already waited
            // for the refresh, so no Until is needed.
            SetModels("{\"user\": {\"xmasEvent\": {\"stars\": 10, \"starsNeeded\": 10}}}");
            Assert.True(GameFixture.Shows("Your reward is ready!"));
            page.OnClaimRewardClick();
            _game.AwaitRequest("claimXmasReward");
            Assert.True(GameFixture.Until(() => GameFixture.Shows("Your reward: ") && GameFixture.Shows("PvP protection")));
            // Dismisses the reward popup, then restores the 3 of 10 stars for later tests.
            Feedback.Next();
            Window.Hide();
            SetModels("{\"user\": {\"xmasEvent\": {\"stars\": 3, \"starsNeeded\": 10}}}");
        }

        [Fact]
        public void HalloweenTokensAreClaimedTheBossShowsWithItsSectorAndTheEventEndClosesThePage()
        {
            var halloween = GameController.instance.intro.specialEvents.halloween;
            Assert.True(halloween.eventObject.activeSelf);
            Assert.False(halloween.bossObject.activeSelf);
            Window.Show("halloweenEvent");
            var page = GameFixture.Page<HalloweenEventPage>("halloweenEvent");
            // The starting data has 1 of 5 bats, so the bats claim button is disabled.
            Assert.True(GameFixture.Until(() => page.bats.text == "1/5"));
            Assert.False(page.batsButton.interactable);

            // Five of five bats enables the bats claim button. The pumpkins and spiders stay
            // short.
            SetModels("{\"user\": {\"halloweenEvent\": {\"bats\": 5, \"batsNeeded\": 5, \"pumpkins\": 2, \"pumpkinsNeeded\": 5, \"spiders\": 0, \"spidersNeeded\": 5}}}");
            Assert.True(page.batsButton.interactable);
            page.OnClaimBatsClick();
            Assert.Equal("bat", (string)_game.AwaitRequest("claimHalloweenReward")["tokenType"]);
            // the boss comes with its sector on the map
            SetModels("{\"map\": {\"bossSectors\": [{\"sectorID\": 300, \"units\": {\"trooper2\": 5, \"gunner\": 3}, \"positions\": {\"trooper2\": 0, \"gunner\": 1}, \"state\": 1}]}}");
            Assert.True(halloween.bossObject.activeSelf);
            Window.Show("halloweenBoss");
            var boss = GameFixture.Page<HalloweenBossPage>("halloweenBoss");
            Assert.True(GameFixture.Until(() => boss.txtUnitNum.text == "8"));
            // the boss's army waits in the Halloween view's battle start
            boss.OnStartBattleClick();
            var view = GameController.instance.views.OfType<HalloweenTownController>().First();
            Assert.True(GameFixture.Until(() => view.battleController.battleStart.isActiveAndEnabled && view.battleController.defenseUnits.Count == 2));
            // Leaves the battle view. The empty bossSectors list then hides the boss object again.
            MapAndBattleTests.BackToTown();
            SetModels("{\"map\": {\"bossSectors\": []}}");
            Assert.False(halloween.bossObject.activeSelf);

            Window.Show("halloweenEvent");
            // A null Halloween event closes the open event page and hides both the event and boss
            // objects. The next SetModels restores the 1 of 5 bats data.
            SetModels("{\"user\": {\"halloweenEvent\": null}}");
            Assert.True(GameFixture.Until(() => !Window.IsVisible()));
            Assert.False(halloween.eventObject.activeSelf || halloween.bossObject.activeSelf);
            SetModels("{\"user\": {\"halloweenEvent\": {\"bats\": 1, \"batsNeeded\": 5, \"pumpkins\": 2, \"pumpkinsNeeded\": 5, \"spiders\": 0, \"spidersNeeded\": 5}}}");
            Assert.True(halloween.eventObject.activeSelf);
        }

        [Fact]
        public void HappeningRegionShowsItsPhaseAndOpensItsPage()
        {
            var game = GameController.instance;
            game.ToggleMap();
            var region = game.map.happeningRegion;
            Assert.True(GameFixture.Until(() => region.isActiveAndEnabled));
            // warming up in the server's data
            Assert.True(region.icon.activeSelf && region.countdown.gameObject.activeSelf);
            // The server's starting happening is in warmup with about a day left, so the countdown
            // starts at 23h.
            Assert.StartsWith("23h", region.countdown.text);
            region.HandleClick();
            Assert.True(GameFixture.Until(() => GameFixture.Page<Page>("happeningWarmup").isActiveAndEnabled));
            Window.Hide();

            // A cooldown that has already ended keeps the icon but hides the countdown.
            SetModels("{\"all\": {\"happening\": {\"id\": 1, \"type\": \"texas\", \"status\": \"cooldown\", \"dtEnd\": \"@now-60\"}}}");
            Assert.True(region.icon.activeSelf && !region.countdown.gameObject.activeSelf);

            // With no happening, the icon hides, and a click shows the dialog with the
            // happening.inactive.text message.
            SetModels("{\"all\": {\"happening\": null}}");
            Assert.False(region.icon.activeSelf);
            region.HandleClick();
            Assert.True(GameFixture.Until(() => App.instance.dialog.gameObject.activeSelf && App.instance.dialog.message.text == Models.i18n.Get("happening.inactive.text")));
            App.instance.dialog.btn1.onClick.Invoke();
            // a new happening: the page counts down to it
            SetModels("{\"all\": {\"happening\": {\"id\": 2, \"type\": \"texas\", \"status\": \"warmup\", \"dtEnd\": \"@now+172800\"}}}");
            region.HandleClick();
            Assert.True(GameFixture.Until(() => GameFixture.Page<HappeningWarmupPage>("happeningWarmup").description.text.Contains("01d 23h")));
            Window.Hide();
            // Restores the one-day warmup of the starting data, then goes back to the town.
            SetModels("{\"all\": {\"happening\": {\"id\": 1, \"type\": \"texas\", \"status\": \"warmup\", \"dtEnd\": \"@now+86400\"}}}");
            game.ToggleMap();
            Assert.True(GameFixture.Until(() => game.town.isActiveAndEnabled && !App.instance.dialog.gameObject.activeSelf));
            // hidden with the map, the region's countdown stands still
            region.countdown.text = "";
            GameFixture.Frames(1.2f);
            Assert.Equal("", region.countdown.text);
        }

        [Fact]
        public void IntroPlaysTheCutsceneAndTheFlightOverTheMapAndEndsInTheTown()
        {
            var game = GameController.instance;
            var intro = game.intro;
            var hud = UiController.headUpDisplay;
            // The shop button is found through its DisableDuringIntro component, which hides it
            // for the length of the intro.
            var shopButton = hud.main.bottomRight.GetComponentInChildren<DisableDuringIntro>(true).gameObject;
            // Starting the intro shows the cutscene and intro UI. It hides the main HUD, the shop
            // button, the town camera and the xmas event object.
            intro.StartIntro();
            Assert.True(intro.isRunning && intro.cutscene.activeSelf);
            Assert.True(hud.introUi.activeSelf && !hud.main.gameObject.activeSelf && !shopButton.activeSelf);
            Assert.False(game.town.cameraController.gameObject.activeSelf || intro.specialEvents.xmas.eventObject.activeSelf);
            // a unit that dies on its run stays where it fell
            var unit = intro.units.units[0];
            // Records where the unit stands before it starts its run and dies at once.
            var fell = unit.navMeshAgent.transform.position;
            unit.RunToPosition(fell + new Vector3(5, 0, 0));
            unit.Die();
            GameFixture.Frames(0.2f);
            Assert.Equal(fell, unit.navMeshAgent.transform.position);

            // the units wait through their actions, then the camera flies over the map
            Assert.True(GameFixture.Until(() => game.map.isActiveAndEnabled));
            Assert.False(intro.isRunning || intro.cutscene.activeSelf);
            Assert.True(GameFixture.Until(() => game.map.camera.GetState().position == MapCameraController.STATE_INTRO_3.position, 15f));

            Assert.True(GameFixture.Until(() => game.town.isActiveAndEnabled && !hud.introUi.activeSelf && !game.town.cameraController.screenFader.gameObject.activeSelf, 15f));
            // When the intro ends, the top of the state history is the town's DefaultState. The
            // HUD, shop button, town camera and xmas object are back, and the camera is in its
            // default position.
            Assert.IsType<TownController.DefaultState>(game._stateHistory.Peek());
            Assert.False(game.map.gameObject.activeSelf);
            Assert.True(hud.main.gameObject.activeSelf && shopButton.activeSelf && !hud.main.introOverlayBuild.gameObject.activeSelf);
            Assert.True(game.town.cameraController.gameObject.activeSelf && intro.specialEvents.xmas.eventObject.activeSelf);
            Assert.Equal(TownCameraController.STATE_DEFAULT.position, game.town.cameraController.GetState().position);
        }
    }
}
