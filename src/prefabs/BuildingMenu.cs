/*
 * Shows the context menu for one town building. The menu shows its name and level, and only the
 * buttons that fit its type. The selected type is kept, so a Town.Changed event redraws the menu
 * with fresh data. Clicks lead to the upgrade window, the barracks, the defense view, training,
 * group or the matching outpost page.
 */
using drataVio.core;
using drataVio.models;
using drataVio.town;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;
using scene.transitions;

namespace prefabs {
	public class BuildingMenu : MonoBehaviour {
		public Text _textTitle;
		public Button _btnInfo;
		public Button _btnBarracks;
		public Button _btnDefense;
		public Button _btnTraining;
		public Button _btnOutpost;
		public Button _btnGroup;
		/// <summary>
		/// The building type last passed to Show. It stays null until Show is first called, and
		/// OnTownChanged uses that to ignore events.
		/// </summary>
		private string _type;

		private void OnEnable() {
			Town.Changed += OnTownChanged;
			_btnInfo.onClick.AddListener(OnBuildingInfoClick);
			_btnBarracks.onClick.AddListener(OnBarracksClick);
			_btnDefense.onClick.AddListener(OnDefenseClick);
			_btnTraining.onClick.AddListener(OnTrainingClick);
			_btnOutpost.onClick.AddListener(OnOutpostClick);
			_btnGroup.onClick.AddListener(OnGroupClick);
		}

		private void OnDisable() {
			Town.Changed -= OnTownChanged;
			_btnInfo.onClick.RemoveListener(OnBuildingInfoClick);
			_btnBarracks.onClick.RemoveListener(OnBarracksClick);
			_btnDefense.onClick.RemoveListener(OnDefenseClick);
			_btnTraining.onClick.RemoveListener(OnTrainingClick);
			_btnOutpost.onClick.RemoveListener(OnOutpostClick);
			_btnGroup.onClick.RemoveListener(OnGroupClick);
		}

		public void AdjustPositionToOpenInfoOverlay() {
			// Keeps x and moves the menu to y -150, or to y -375 in the method below, depending on
			// whether the info overlay is open.
			transform.localPosition = new Vector3(transform.localPosition.x, -150.0f);
		}

		public void AdjustPositionToClosedInfoOverlay() {
			transform.localPosition = new Vector3(transform.localPosition.x, -375.0f);
		}

		private void OnTownChanged() {
			if (_type == null) {
				return;
			}
			Show(_type);
		}

		public void Show(string type) {
			_type = type;
			if(_type == "telegraph") {
				// Opening the telegraph menu also shows the tutorial step for having no group.
				Feedback.AddTutorialStep(drataVio.tutorial.Tutorial.GroupNoTelegraphStep()).Show();
			}
			gameObject.SetActive(true);
			Town.Building building = Models.town.buildings[type];
			// The title is built as the name, then the localized "level" word and the number, for
			// example "Name (level 3)".
			_textTitle.text = building.GetName() + " (" + Models.i18n.Get("level") + " " + building.level + ")";
			Color c = _btnInfo.image.color;
			Town.FailureReason reason = Models.town.MayUpgrade(building);
			// The info button is fully opaque when an upgrade is allowed or already running. For
			// any other failure reason it is drawn at half alpha, but it stays clickable.
			c.a = (reason == Town.FailureReason.None || reason == Town.FailureReason.Upgrading) ? 1.0f : 0.5f;
			_btnInfo.image.color = c;
			_btnBarracks.SetActive(_type == "barracks");
			_btnDefense.SetActive(_type == "defense");
			_btnTraining.SetActive(_type == "shootingrange");
			// The four resource producers share the single outpost button.
			_btnOutpost.SetActive(_type == "cattle" || _type == "gold" || _type == "fur" || _type == "wood");
			_btnGroup.SetActive(_type == "telegraph");
		}

		public void Hide() {
			gameObject.SetActive(false);
		}

		private void OnBuildingInfoClick() {
			Window.Show<BuildingUpgradePage>("buildingUpgrade", p => {
				p.SetType(_type);
			});
		}

		private void OnGroupClick() {
			Fullscreen.Show("group");
		}

		private void OnBarracksClick() {
			Window.Show("barracks");
		}

		private void OnDefenseClick() {
			Sound.WINDOW_OPEN.Play();
			// Pans the camera to the town's battle defense state and opens no window.
			Transitions.PanTo(new TownController.BattleDefenseState(), null);
		}

		private void OnTrainingClick() {
			Fullscreen.Show("training");
		}

		private void OnOutpostClick() {
			// Turns the stored shop type into the ware type the outpost page expects. A null
			// mapping opens nothing.
			string warenType = AOutpostSection.SHOP_TO_WARETYPE[_type];
			if (warenType == null) { return; }
			Fullscreen.Show<OutpostsPageController>("outpost", p => {
				p.SetType(warenType);
			});
		}
	}
}
