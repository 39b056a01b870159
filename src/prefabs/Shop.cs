/*
 * Fullscreen shop window with tagged tabs and pages and one item detail panel. Shop items reach it
 * through the static ShowDetails and HideDetails, which go to the instance last stored in
 * _instance by Awake or ShowPage. That instance remembers the selected item, so showing another
 * one unselects the first. The coin counter updates on User.Changed while the window is enabled.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.core.actions;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models.types;

namespace prefabs {
    public sealed class Shop : FullscreenWindow {
        static readonly Color ACTIVE_BG_COLOR = new Color32(40, 80, 100, 255);
        static readonly Color INACTIVE_BG_COLOR = new Color32(  0,   0,   0, 255);
        static readonly Color HIGHLIGHT_BG_COLOR = new Color32(126, 126, 126, 255);
        static readonly Color PRESSED_BG_COLOR = new Color32(100, 199, 244, 255);

        static readonly ColorBlock SELECTED = Utilities.SimpleColorBlock(ACTIVE_BG_COLOR);
        static readonly ColorBlock NOT_SELECTED = Utilities.SimpleColorBlock(INACTIVE_BG_COLOR, HIGHLIGHT_BG_COLOR, PRESSED_BG_COLOR);

        public Button[] tabs;
        public GameObject[] pages;
        public Text userCoins;
        public ItemDetailView detailView;

        private static Shop _instance;
        private IShopItem _activeItem;

        void Awake() {
            _instance = this;
        }

        void OnEnable() {
            User.Changed += OnUserChanged;
            scene.audio.Sound.WINDOW_OPEN.Play();
        }

        void OnDisable() {
            User.Changed -= OnUserChanged;
        }

        public void MaybeHide(AnimationEvent e) {
            // Called from an animation event. The window stays active only when the event comes
            // from the ShopFadeIn state, so an event from any other state deactivates it.
            gameObject.SetActive(e.animatorStateInfo.IsName("ShopFadeIn"));
        }

        public void OnTabClick(string pageTag) {
            scene.audio.Sound.BUTTON.Play();
            ShowPage(pageTag);
        }

        public void ShowPage(string pageTag) {
            _instance = this;

            detailView.Hide();

            // Tabs and pages are matched by their Unity tag, so each page and its tab must carry
            // the tag passed in.
            foreach (var tab in tabs) {
                tab.colors = tab.CompareTag(pageTag) ? SELECTED : NOT_SELECTED;
            }

            foreach (var page in pages) {
                page.SetActive(page.CompareTag(pageTag));
            }
        }

        public void OnItemClick(IShopItem item) {
            scene.audio.Sound.BUTTON.Play();
            ShowDetails(item);
        }

        public static void ShowDetails(IShopItem item) {
            _instance.DoShowDetails(item);
        }

        void DoShowDetails(IShopItem item) {
            // Clicking the item that is already active unselects and then reselects it, so it ends
            // up selected.
            if (_activeItem != null) {
                _activeItem.Unselect();
            }

            _activeItem = item;
            _activeItem.Select();

            detailView.Show(_activeItem);
        }

        public static void HideDetails() {
            _instance.DoHideDetails();
        }


        void DoHideDetails() {
            if (_activeItem != null) {
                _activeItem.Unselect();
            }

            // _activeItem is kept after hiding; the next ShowDetails unselects it again before
            // choosing the new item.
            detailView.Hide();
        }

        public void OnUserChanged() {
            userCoins.text = Models.user.coin.ToString("N0");
        }
    }
}
