/*
 * Keeps the top-right town HUD (cattle, gold, fur, wood) in step with the town model. While
 * enabled it listens for town changes and rewrites each amount, colouring it red at the storage
 * maximum. Each resource's container is shown only when the map has a transport of that type. A
 * flyer is launched for every resource that fell since the last update. The click handlers open
 * the outpost page for a given type or for the map's first outpost type.
 */
namespace drataVio.scene.ui {

    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core;
    using drataVio.models;
    using drataVio.models.types;
    using prefabs;

    using global::scene.transitions;

    /// <summary>
    /// Updates the HUD widget that shows on the top right, inside a town.
    /// </summary>
    public class MainHudTopRightController : AResourceAnimator {
        
        public Text cattle;
        public Text gold;
        public Text fur;
        public Text wood;

        public ResourceFlyer cattleFlyer;
        public ResourceFlyer goldFlyer;
        public ResourceFlyer furFlyer;
        public ResourceFlyer woodFlyer;

		public GameObject cattleContainer;
		public GameObject goldContainer;
		public GameObject furContainer;
		public GameObject woodContainer;

        #region " Private state "
        /// <summary>
        /// Wares seen on the last town change. It is null until the first change, which therefore
        /// sets the baseline without animating.
        /// </summary>
        private Ware _prevWares = null;
        #endregion " Private state "

        #region " Wiring and breaking "
        private void OnEnable() {
            ChangeEventSource<Town>.Changed += OnTownChanged;
        }

        private void OnDisable() {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
        }
        #endregion " Wiring and breaking "

        #region " Update and animate UI "
        private void OnTownChanged() {
            Town town = Models.town;

            // display values
            cattle.text = town.wares.cattle.ShortNum(false);
            cattle.color = (town.wares.cattle < town.maxWares.cattle) ? Color.white : Color.red;
			// The cattle container is shown only when Models.map.transports has a "cattle" key;
			// gold, fur and wood follow the same rule with their own keys.
			cattleContainer.SetActive(Models.map.transports.ContainsKey("cattle"));

            gold.text = town.wares.gold.ShortNum(false);
            gold.color = (town.wares.gold < town.maxWares.gold) ? Color.white : Color.red;
			goldContainer.SetActive(Models.map.transports.ContainsKey("gold"));

            fur.text = town.wares.fur.ShortNum(false);
            fur.color = (town.wares.fur < town.maxWares.fur) ? Color.white : Color.red;
			furContainer.SetActive(Models.map.transports.ContainsKey("fur"));

            wood.text = town.wares.wood.ShortNum(false);
            wood.color = (town.wares.wood < town.maxWares.wood) ? Color.white : Color.red;
			woodContainer.SetActive(Models.map.transports.ContainsKey("wood"));

            // animation
            if (_prevWares != null && town.wares != _prevWares) {
                // The difference holds a signed amount per resource. For example, wood going from
                // 300 to 250 yields -50 for the wood flyer.
                AnimateWares(town.wares - _prevWares);
            }
            _prevWares = town.wares;
        }

        /// <summary>
        /// Each resource is checked on its own, so one change can start several flyers. Rises are
        /// not animated, and zero changes stop inside AnimateResourceFlyer.
        /// </summary>
        private void AnimateWares(Ware ware) {
            if (ware.cattle <= 0) {
                AnimateResourceFlyer(cattleFlyer, ware.cattle);
            }

            if (ware.fur <= 0) {
                AnimateResourceFlyer(furFlyer, ware.fur);
            }

            if (ware.wood <= 0) {
                AnimateResourceFlyer(woodFlyer, ware.wood);
            }
            
            if (ware.gold <= 0) {
                AnimateResourceFlyer(goldFlyer, ware.gold);
            }
        }
        #endregion " Update and animate UI "

        public void OnOpenOutpostPageClick(string type) {
            global::scene.audio.Sound.BUTTON.Play();
            // The type is applied in the callback that Fullscreen.Show runs with the outpost page
            // controller.
            Fullscreen.Show<OutpostsPageController>("outpost", delegate(OutpostsPageController p) { p.SetType(type); });
        }

        public void OnShowFirstOutpostClick() {
            global::scene.audio.Sound.BUTTON.Play();
            // The first outpost type is looked up inside the callback, so it is read when the
            // callback runs rather than when the lambda is created.
            Fullscreen.Show<OutpostsPageController>(
                "outpost", 
                p => p.SetType(Models.map.GetFirstOutpostType())
            );
        }
    }
}
