/*
 * Holds references to the full-screen overlays and opens the shop. ShowShop opens the "shop"
 * fullscreen page and selects the given page in its callback; the coin shop is the "shop_coins"
 * page. The click handlers play the button sound first.
 */
namespace scene.ui {

    using UnityEngine;
    using drataVio.tutorial;
    using prefabs;

    /// <summary>
    /// Displays the full screen overlays.
    /// </summary>
    public class OverlayController : MonoBehaviour {
        public prefabs.Build build;
        public prefabs.Fullscreen fullscreenWindow;
        public prefabs.SectorLiberation sectorLiberation;
        public prefabs.GroupWarResult groupWarResult;
        public prefabs.BattleReport battleReport;

        public void OnShowShopClick(string pageTag) {
			scene.audio.Sound.BUTTON.Play();
            ShowShop(pageTag);
        }

        public void ShowShop(string pageTag, bool showLowCoins = false) {
            Fullscreen.Show<Shop>("shop", p => p.ShowPage(pageTag));
            // With showLowCoins set, a tutorial shop step is also queued and shown through
            // Feedback, after the shop Show call.
            if (showLowCoins) {
                Feedback.AddTutorialStep(Tutorial.ShopStep()).Show();
            }
        }

        public void OnShowCoinShopClick() {
			scene.audio.Sound.BUTTON.Play();
            ShowCoinShop();
        }

        public void ShowCoinShop(bool showLowCoins = false) {
            ShowShop("shop_coins", showLowCoins);
        }
    }
}
