namespace drataVio.scene.ui {
    using UnityEngine;
	using UnityEngine.UI;

    using drataVio;
    using drataVio.models;
	using drataVio.models.types;
    using drataVio.core;
	using global::scene.transitions;
	using global::scene.audio;
	using global::scene.ui;
	using prefabs;

    /// <summary>
    /// MainHUD is a container for UI components that must be accessible anytime inside the game.
    /// Can turn on/off distinct areas, such as top, side, and bottom.
    /// Note that MainHUD is a dumb view which doesn't listen to data changes. The user
    /// must do it himself. 
    ///
    /// Naming guidelines: never use the words top, right, left, bottom in prefab names, 
    /// unless its referring to the exact corner of the HUD.
    /// </summary>
    public class MainHUD : MonoBehaviour {
        /// <summary>
        /// The corner sections shown outside the intro. The building menu and the group war widgets
        /// are excluded.
        /// </summary>
        public static readonly HUDPart STANDARD_VIEW = HUDPart.TOP_LEFT | HUDPart.TOP_RIGHT |
            HUDPart.MIDDLE_LEFT | HUDPart.BOTTOM_LEFT | HUDPart.BOTTOM_RIGHT;

        public MainHudTopLeftController topLeft;
        public MainHudTopRightController topRight;
        public MainHudMiddleLeftController middleLeft;
        public MainHudBottomLeftController bottomLeft;
        public MainHudBottomRightController bottomRight;

        public BuildingMenu buildingMenu;
        public GroupWarCountdown gwCountdown;
        public GroupWarStandings gwStandings;
        
        public IntroOverlay introOverlayBuild;
        public IntroOverlay introOverlayMap;
        public IntroOverlay introOverlayLeft;
        public IntroOverlay introOverlayRecruit;

        private HUDPart _currentParts = HUDPart.NONE;


        #region " External API "
        /// <summary>
        /// Read only in effect, because the setter discards the value. Use Show to change the
        /// sections.
        /// </summary>
        public HUDPart current { 
            get {
                return _currentParts;
            } 
            set {
            }
        }

        /// <summary>
        /// Every section missing from the mask is deactivated, and the mask is stored as current.
        /// </summary>
        public void Show(HUDPart parts) {
            topLeft.SetActive((parts & HUDPart.TOP_LEFT) == HUDPart.TOP_LEFT);
            topRight.SetActive((parts & HUDPart.TOP_RIGHT) == HUDPart.TOP_RIGHT);
            middleLeft.SetActive((parts & HUDPart.MIDDLE_LEFT) == HUDPart.MIDDLE_LEFT);

            bottomLeft.SetActive((parts & HUDPart.BOTTOM_LEFT) == HUDPart.BOTTOM_LEFT);
            bottomRight.SetActive((parts & HUDPart.BOTTOM_RIGHT) == HUDPart.BOTTOM_RIGHT);

            buildingMenu.SetActive((parts & HUDPart.BUILDING_MENU) == HUDPart.BUILDING_MENU);
            gwCountdown.SetActive((parts & HUDPart.GW_COUNTDOWN) == HUDPart.GW_COUNTDOWN);
            gwStandings.SetActive((parts & HUDPart.GW_STANDINGS) == HUDPart.GW_STANDINGS);

            _currentParts = parts;
        }

        public void ResetIntroOverlays() {
            introOverlayBuild.Disable();
            introOverlayMap.Disable();
            introOverlayLeft.Disable();
            introOverlayRecruit.Disable();
        }

        /// <summary>
        /// Preps the HUD for the intro setup, enabling or disabling parts that are to be active only in intro
        /// or that should not.
        /// </summary>
        /// <param name="introEnabled">Is the HUD being presented along with intro stuff?</param>
        public void PrepareForIntro(bool introEnabled) {
            // activate/deactivate needed HUD parts
            Show(introEnabled ? HUDPart.NONE : STANDARD_VIEW);
            // specific game objects
            if (introEnabled) {
                PrepareIntroComponents(bottomLeft.transform, true);
                PrepareIntroComponents(bottomRight.transform, true);
            } else {
                PrepareIntroComponents(bottomLeft.transform, false);
                PrepareIntroComponents(bottomRight.transform, false);
                // Intro overlays are cleared only when leaving intro mode.
                ResetIntroOverlays();
            }
        }

		/// <summary>
		/// Checks direct children only. Deeper descendants that carry the marker are not affected.
		/// </summary>
		private void PrepareIntroComponents(Transform parent, bool introActive){
			foreach (Transform child in parent) {
				if (child.GetComponent<DisableDuringIntro>() != null) {
					child.gameObject.SetActive(!introActive);
				}
			}
		}

        #endregion " External API "
    }
}
