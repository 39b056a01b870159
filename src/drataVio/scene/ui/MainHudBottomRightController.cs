/*
 * Button handlers for the bottom-right HUD strip. Each plays the click sound, then opens the main
 * menu window, the PvP details or the shop.
 */
namespace drataVio.scene.ui {

    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core;
    using drataVio.scene.ui;
    using drataVio.models;
    using drataVio.models.types;

    using global::scene.ui;

    public class MainHudBottomRightController : MonoBehaviour {
        public void OnShowMainMenuClick() {
            global::scene.audio.Sound.BUTTON.Play();
            prefabs.Window.Show("menu");
        }

        public void OnOpenPvpClick() {
            global::scene.audio.Sound.BUTTON.Play();
            global::scene.GameController.instance.ShowPvPDetails();
        }

        public void OnOpenShopClick() {
            global::scene.audio.Sound.BUTTON.Play();
            // Picks the shop page. When the user's premiumItems count equals that of Models.con,
            // the "shop_durationItems" page opens; otherwise "shop_items" opens.
            string page = Models.con.premiumItems.Count == Models.user.premiumItems.Count ? "shop_durationItems" : "shop_items";
            UiController.overlay.ShowShop(page);
        }
    }
}
