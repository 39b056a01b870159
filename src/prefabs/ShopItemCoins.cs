/*
 * A coin product tile in the shop that implements IShopItem itself. SetData stores the product,
 * passes it to the bonus, label, bag and duration sub-views and sets up the price or collect
 * button. A collection product that is bought but not yet collectible gets a per-second countdown
 * to its next collection. Clicking opens details for buyable products, collects ready collections,
 * and otherwise closes the detail panel. _selected, set through Shop, decides the button colour
 * and whether SetData and Refresh re-show the details.
 */
using System;
using System.Text;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.core.actions;
using drataVio.models.payment;
using evbetia.core;
using evbetia.core.payment;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models.types;

namespace prefabs {

    public class ShopItemCoins : MonoBehaviour, IShopItem {
        public Text titleText;
        public Image background;

        public Button button;
        public Image buttonBackground;
        public Text buttonText;

        public ShopItemCoinsBonus bonus;
        public ShopItemCoinsLabel label;
        public ShopItemCoinsBag bag;
        public ShopItemCoinsDuration duration;

        public ShopItemCoinsLoading loading;

        public Sprite coinIcon;
        public Sprite bagSingleIcon;
        public Sprite bagMultiIcon;

        public GameObject loadingIndicator;

        public ISealPaymentProductModel _product;
        private TimerController.Timer _timer;
        private bool _selected;

        public void SetData(ISealPaymentProductModel product) {
            _product = product;

            // Any countdown left from a previous product is cancelled first, so its ticks cannot
            // overwrite this button's text.
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            titleText.text = Models.i18n.Get("coin_value", "coins", _product.GetCoins());

            bonus.SetData(_product);
            label.SetData(_product);
            bag.SetData(_product);
            duration.SetData(_product);
            
            SetupButtonText();
            SetupButtonColor();

            button.interactable = true;

            // The background sprite is looked up by the product's icon ID, which must exist in
            // paymentBgCoinsNamed.
            background.sprite = scene.ResourceHolder.paymentBgCoinsNamed[_product.GetIconID()];

            // Re-opening details for a selected tile updates the panel with the new product's
            // data.
            if (_selected) {
                Shop.ShowDetails(this);
            }
        }

        void OnDisable() {
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        private void SetupButtonText() {
            // The button shows a countdown for a bought collection that is not yet collectible and
            // the collect label once it is; in every other case it shows the store price.
            if (_product.IsCollectionProduct()) {
                var collectionProductModel = _product.GetCollectionProduct();
                if (collectionProductModel.IsBought()) {
                    if (!collectionProductModel.IsCollectible()) {
                        if (_timer != null) {
                            TimerController.DeregisterTimer(_timer);
                            _timer = null;
                        }

                        // Seconds until the next collection on the server clock, shown right away
                        // so the button is not blank before the first tick.
                        var timeTillCollect = (collectionProductModel.dtNextCollection.Value - App.ServerNow).TotalSeconds;

                        OnCollectSecondTick(timeTillCollect);
                        // OnCollectDone is passed to the timer as its finishing callback. It
                        // rebuilds colour and text, which switches to the collect label if the
                        // collection has become collectible.
                        _timer = TimerController.RegisterTimer(collectionProductModel.dtNextCollection.Value, OnCollectSecondTick, 1, OnCollectDone);
                    }
                    else {
                        buttonText.text = Models.i18n.Get("collect").ToUpper();
                    }
                }
                else {
                    buttonText.text = _product.GetLocalizedPrice();
                }
            }
            else {
                buttonText.text = _product.GetLocalizedPrice();
            }
        }

        private void SetupButtonColor() {
            // Colour priority: gold when ready to collect, green for a selected buyable product,
            // white for an unselected one, and grey otherwise.
            if (IsCollectible()) {
                buttonBackground.color = AShopItem.SELECTION_GOLD;
            }
            else if (IsBuyable()) {
                buttonBackground.color = _selected ? AShopItem.SELECTION_GREEN : AShopItem.DEFAULT_COLOR;
            }
            else {
                buttonBackground.color = AShopItem.DISABLED_COLOR;
            }
        }

        void OnCollectSecondTick(double totalSecondsTillEnd) {
            var newText = Utilities.FormatTime(totalSecondsTillEnd);
            if (newText != buttonText.text) {
                buttonText.text = newText;
            }
        }

        void OnCollectDone() {
            SetupButtonColor();
            SetupButtonText();
        }

        public Sprite GetIcon() {
            if (_product.IsBagProduct()) {
                return _product.GetBagProduct().bagNum > 1 ? bagMultiIcon : bagSingleIcon;
            }
            else {
                return coinIcon;
            }
        }

        public string GetIconLabel() {
            if (_product.IsBagProduct()) {
                return string.Format("+ {0}X", _product.GetBagProduct().bagNum);
            }
            else {
                return string.Empty;
            }
        }

        public string GetDescription() {
            var sb = new StringBuilder();

            if (_product.IsBagProduct()) {
                var model = _product.GetBagProduct();

                // Bag products list a summary line followed by one line per contained product.
                sb.AppendLine(Models.i18n.Get("bagDetailsLabel", "coins", model.coins, "bags", model.bagNum));

                foreach (var product in model.products) {
                    sb.AppendLine(product.ToLocalizedString());
                }
            }
            else if (_product.IsCollectionProduct()) {
                var model = _product.GetCollectionProduct();
                // duration is in seconds and is divided by 86400 to give days, so 604800 gives 7.
                sb.AppendLine(Models.i18n.Get("shop_collection_description", "coinsInstant", model.coinsInstant, "coinsPerCollect", model.coinsPerCollect, "days", model.duration / (60 * 60 * 24)));
            }
            else {
                sb.AppendLine(Models.i18n.Get("shop_product_description", "coins", _product.GetCoins()));

                // Uses the same threshold as the bonus badge, so the bonus line appears exactly
                // when the badge does.
                if (_product.GetBonus() > ShopItemCoinsBonus.BONUS_DISPLAY_PERCENT) {
                    sb.AppendLine(Models.i18n.Get("shop_product_bonus_description", "bonus", _product.GetBonus()));
                }
            }

            // remove last /n before returning
            return sb.Remove(sb.Length - 1, 1).ToString();
        }

        public bool IsBuyable() {
            // A collection product can be bought only while dtBought is unset. Other products stay
            // buyable until their expiry date, if they have one, passes on the server clock: an
            // expiry 10 seconds ahead is buyable, one 10 seconds ago is not.
            if (_product.IsCollectionProduct()) {
                return _product.GetCollectionProduct().dtBought == null;
            }
            else {
                if (_product.GetExpire() != null) {
                    return (_product.GetExpire().Value - App.ServerNow).TotalSeconds > 0;
                }
                return true;
            }
        }

        private bool IsCollectible() {
            return _product.IsCollectionProduct() && _product.GetCollectionProduct().IsCollectible();
        }

        public void Buy() {
            // Buyability is checked again here because the expiry may pass while the detail panel
            // is open. The panel is closed whether or not a purchase starts.
            if (IsBuyable()) {
                scene.audio.Sound.BUTTON.Play();
                scene.GameController.instance.payment.PurchaseProduct(_product.GetProductID());
                // Shows the loading overlay, which hides itself after a fixed three seconds.
                loading.Show();
            }

            Shop.HideDetails();
        }

        public string GetButtonLabel() {
            return Models.i18n.Get("buy");
        }

        public Color GetDetailButtonColor() {
            return AShopItem.SELECTION_GREEN;
        }

        public void Select() {
            _selected = true;
            SetupButtonColor();
        }

        public void Unselect() {
            _selected = false;
            SetupButtonColor();
        }

        public void OnClick() {
            // Buyable products open their details and return. A ready collection is collected at
            // once through a CollectCollection action on this button; after that, as in any other
            // state, the detail panel is closed.
            if (IsBuyable()) {
                scene.audio.Sound.BUTTON.Play();
                Shop.ShowDetails(this);
                return;
            }
            else if (IsCollectible()) {
                scene.audio.Sound.BUTTON.Play();
                new CollectCollection(new ActionButton(button), _product.GetProductID()).Run();
            }

            Shop.HideDetails();
        }

        public void Refresh() {
            if (_selected) {
                Shop.ShowDetails(this);
            }
        }

        public bool IsSelected() {
            return _selected;
        }

        public ISealPaymentProductModel GetModel() {
            return _product;
        }
    }
}
