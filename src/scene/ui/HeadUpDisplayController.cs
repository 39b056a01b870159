namespace scene.ui {

	using UnityEngine;
	using UnityEngine.UI;

	using drataVio;
	using drataVio.scene.ui;
	using drataVio.models.types;
	using drataVio.core;
	using scene.transitions;
	using prefabs;
	using drataVio.town;

    /// <summary>
    /// Displays the HUD and other parts of the UI, which are available in
    /// specific game spaces, such as during plays of battle/defense, map navigation, etc. Makes it possible to
    /// toggle specific part of the UI by name.
    /// </summary>
	public class HeadUpDisplayController : MonoBehaviour {
		/// <summary>
		/// Shows and hides HUD sections by flag. The state of each section is set from the last
		/// mask passed to Show.
		/// </summary>
		public MainHUD main;

		public BuildingMenu buildingMenu;

		public GameObject battlePlay;
		public GameObject battleStart;
		public GameObject battleDefence;
		public GameObject map;
		public GameObject exitTown;
		public GameObject introUi;

        public enum InfoOverlayState {
            UNSET = 0,
            OPEN,
            CLOSED
        }
        /// <summary>
        /// Remembers whether the info overlay was open before a battle or intro view closed it, so
        /// that it can be reopened afterwards.
        /// </summary>
        private InfoOverlayState _infoOverlayState;

		private HUDView _views = HUDView.MAIN;

		/// <summary>
		/// Sets every section, so any section left out of the mask is hidden.
		/// </summary>
		public void Show(HUDView viewsToShow) {
			// active parts
			_views = viewsToShow;
		
			main.SetActive((viewsToShow & HUDView.MAIN) == HUDView.MAIN);
			battlePlay.SetActive((viewsToShow & HUDView.PLAY) == HUDView.PLAY);
			battleStart.SetActive((viewsToShow & HUDView.START) == HUDView.START);
			battleDefence.SetActive((viewsToShow & HUDView.DEFENSE) == HUDView.DEFENSE);
			map.SetActive((viewsToShow & HUDView.MAP) == HUDView.MAP);
			exitTown.SetActive((viewsToShow & HUDView.EXIT_TOWN) == HUDView.EXIT_TOWN);
            introUi.SetActive((viewsToShow & HUDView.INTRO) == HUDView.INTRO);

            // check if info overlay is enabled
            AdjustInfoOverlay(viewsToShow);
		}

		/// <summary>
		/// Does nothing while the overlay setting is off or when everything is hidden, so the
		/// remembered state survives a HideAll.
		/// </summary>
		private void AdjustInfoOverlay(HUDView viewsToShow) {
            if (!Settings.INFO_OVERLAY.IsEnabled()) {
                return;
            }
            // declutter
            if (viewsToShow == HUDView.NONE) {
                return;
            }

            InfoOverlay overlay = GameController.instance.infoOverlay;
            // the overlay is hidden while the intro is shown
            overlay.SetActive(!((viewsToShow & HUDView.INTRO) == HUDView.INTRO));
            // checking overlay current state
            if (_infoOverlayState == InfoOverlayState.UNSET) {
                // Records the open state only once. Later views keep the first recorded value
                // until a non-battle view consumes it.
                _infoOverlayState = overlay.IsOpen() ? InfoOverlayState.OPEN : InfoOverlayState.CLOSED;
            } 
            // if 'real' HUD views are now active
            if (((viewsToShow & HUDView.START) == HUDView.START) || ((viewsToShow & HUDView.DEFENSE) == HUDView.DEFENSE) ||
                ((viewsToShow & HUDView.PLAY) == HUDView.PLAY) || ((viewsToShow & HUDView.INTRO) == HUDView.INTRO)) {
                // close the overlay
                if (overlay.IsOpen()) {
                    overlay.ToggleOverlay();
                }
            } else {
                // should open the overlay only if it recalls it should be open
                if (!overlay.IsOpen() && _infoOverlayState == InfoOverlayState.OPEN) {
                    // After the overlay is restored, the state is cleared so it is sampled again
                    // the next time it is hidden.
                    overlay.ToggleOverlay();
                }
                // allow checking again for the new state
                _infoOverlayState = InfoOverlayState.UNSET;
            }

		}

		/// <summary>
		/// Hides only the given flags, keeping the rest. For example, MAIN|MAP with MAP hidden
		/// leaves MAIN.
		/// </summary>
		public void Hide(HUDView viewsToHide) {
			Show(_views & ~viewsToHide);
		}

		public void HideAll() {
			Show(HUDView.NONE);
		}

		public void ShowBuildingMenu(string type){
			this.buildingMenu.Show(type);
		}

		public void HideBuildingMenu() {
			this.buildingMenu.Hide();
		}

		public void ShowDefense() {
			Transitions.PanTo(new TownController.BattleDefenseState(), null);
		}
	}
}
