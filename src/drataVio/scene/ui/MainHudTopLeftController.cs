/*
 * Keeps the top-left town HUD in step with the town and user models. While enabled it subscribes
 * to their change events and rewrites the energy, money and coin texts on each change. It compares
 * each change against the last seen values and launches a flyer showing the difference; the first
 * change only records a baseline. Its two click handlers play the button sound and open a window
 * or the coin shop.
 */
namespace drataVio.scene.ui {

    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core;
    using drataVio.scene.ui;
    using drataVio.models;
    using drataVio.models.types;

    using global::scene.ui;

    /// <summary>
    /// Updates the HUD widget that shows on the top left, inside a town.
    /// </summary>
    public class MainHudTopLeftController : AResourceAnimator {
        public Text money;
        public Text energy;
        public Text coins;

        public ResourceFlyer moneyFlyer;
        public ResourceFlyer coinsFlyer;
        
        #region " Private state "
        /// <summary>
        /// Last seen wares and coin count. Null and -1 mean nothing has been seen yet, so the first
        /// update shows no flyer.
        /// </summary>
        private Ware _prevWares = null;
        private int _prevCoin = -1;
        #endregion " Private state "

        #region " Wiring and breaking "
        /// <summary>
        /// Subscriptions are added here and removed in OnDisable, so a disabled widget receives no
        /// change events and leaves no handler registered.
        /// </summary>
        private void OnEnable() {
            ChangeEventSource<Town>.Changed += OnTownChanged;
            ChangeEventSource<drataVio.models.User>.Changed += OnUserChanged;
        }

        private void OnDisable() {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
            ChangeEventSource<drataVio.models.User>.Changed -= OnUserChanged;
        }
        #endregion " Wiring and breaking "

        #region " Update and animate UI "
        private void OnTownChanged() {
            Town town = Models.town;
            
            // display values
            float energyLevel = town.GetEnergyLevel();
            energy.text = energyLevel.ToString("P0");
            // Energy is shown as a whole percentage, for example 0.87 as 87 percent, and turns red
            // below 0.9.
            energy.color = energyLevel >= 0.9f ? Color.white : Color.red;
            
            money.text = town.wares.money.ShortNum(false);
            // Money turns red once it reaches the town's maximum, for example 5000 out of a 5000
            // limit.
            money.color = town.wares.money < town.maxWares.money ? Color.white : Color.red;

            // animation
            if (_prevWares != null && town.wares != _prevWares) {
                // The flyer gets the signed difference between current and previous wares.
                AnimateWares(town.wares - _prevWares);
            }
            _prevWares = town.wares;
        }

        private void OnUserChanged() {
            drataVio.models.User user = Models.user;

            coins.text = user.coin.ToString("N0");

            // animation
            if (_prevCoin != -1 && user.coin != _prevCoin) {
                AnimateCoins(user.coin - _prevCoin);
            }
            // The coin baseline is updated on every change, so the next flyer shows only the
            // newest difference, e.g. 200 to 150 gives -50.
            _prevCoin = Models.user.coin;
        }


        private void AnimateWares(Ware ware) {
            // Only a drop or no change passes this check. A zero difference then returns early
            // inside AnimateResourceFlyer, so only money losses fly.
            if (ware.money <= 0) {
                AnimateResourceFlyer(moneyFlyer, ware.money); 
            }
        }

        private void AnimateCoins(int amount) {
            AnimateResourceFlyer(coinsFlyer, amount);
        }
        #endregion " Update and animate UI "

        public void OnShowWindowClick(string windowTag) {
            global::scene.audio.Sound.BUTTON.Play();
            prefabs.Window.Show(windowTag);
        }

        public void OnShowCoinShopClick() {
            global::scene.audio.Sound.BUTTON.Play();
            UiController.overlay.ShowCoinShop();
        }
    }
}
