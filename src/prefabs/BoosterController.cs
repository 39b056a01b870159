/*
 * Runs a row of booster buttons. Each button is set up with the config booster item keyed by its
 * GameObject name, and the buttons are refreshed whenever the user model changes. The controller
 * opens the booster page and takes its submit, checking coins before it buys.
 */
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class BoosterController : MonoBehaviour {
		public BoosterButtonController[] boosterButtons;
		/// <summary>
		/// Stays false while the User.Changed subscription is added, so OnUserChanged refreshes
		/// nothing until setup has finished.
		/// </summary>
		private bool _enabled;

		/// <summary>
		/// True when at least one button reports unsaved changes.
		/// </summary>
		public bool dirty => boosterButtons.Any(b => b.dirty);

		private void OnEnable() {
			// Buttons get their booster data before any refresh can reach them.
			Init();
			_enabled = false;
			User.Changed += OnUserChanged;
			_enabled = true;
		}

		private void OnDisable() {
			User.Changed -= OnUserChanged;
		}

		private void OnUserChanged() {
			if(!_enabled) {
				return;
			}
			Refresh();
		}

		private void Init() {
			foreach(BoosterButtonController ctrl in boosterButtons) {
				ctrl.Init(this, Models.con.boosterItems[ctrl.name]);
			}
		}

		private void Refresh() {
			foreach(BoosterButtonController ctrl in boosterButtons) {
				ctrl.Refresh();
			}
		}

		public string[] GetActiveBoosters() {
			// Returns the GameObject names of the buttons whose active flag is set.
			return boosterButtons.Where(b => b.active).Select(b => b.name).ToArray();
		}

		public void OnBoosterButtonOpenPage(Constants.BoosterItem booster) {
			Window.Show<BattleBoosterPage>("battleBooster", page => {
				page.SetData(this, booster);
			});
		}

		public void OnBoosterPageSubmit(Button button, Constants.BoosterItem booster, int value) {
			// A zero or negative amount buys nothing and leaves the page open.
			if (value <= 0) {
				return;
			}
			// For example, a booster costing 50 coins bought 3 times costs 150, and the coin shop
			// opens instead if the user holds fewer.
			int cost = booster.coin * value;
			if (Models.user.coin < cost) {
				scene.ui.UiController.overlay.ShowCoinShop(true);
			} else {
				new BuyBoosterItem(new ActionButton(button), booster.type, value).Run(a => {
					// The page closes only from the action's completion callback.
					Window.Hide();
				});
			}
		}
	}
}
