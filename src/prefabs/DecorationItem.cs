/*
 * Renders one town decoration offer and handles buying it or toggling it. Refresh reads the user's
 * decoration inventory. An owned decoration shows an activate or deactivate button. An unowned one
 * shows its price in money or coins with an upgrade button. It redraws on every user or town model
 * change. OnClick sends a click to whichever of the two buttons is visible.
 */
#pragma warning disable 0649
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs {
	public sealed class DecorationItem : MonoBehaviour {
		public Text titleText;
		public Image image;
		public GameObject costsContainer;
		public UpgradeResource costs;
		public Image moneyIcon;
		public Image coinIcon;
		public UpgradeButton2 btnUpgrade;
		public Button btnActivate;
		public Image btnActivateImage;
		public Text btnActivateText;
		private Constants.TownDecoration _item;
		/// <summary>
		/// Set by Init, and blocks Refresh when a model change arrives before an item is assigned.
		/// </summary>
		private bool _init;

		public void Init(Constants.TownDecoration item) {
			_item = item;
			_init = true;
			Refresh();
		}

		private void OnEnable() {
			Models.AddListener(Models.Types.user | Models.Types.town, Refresh);
		}

		private void OnDisable() {
			Models.RemoveListener(Refresh);
		}

		private void Refresh() {
			if(!_init) {
				return;
			}
			titleText.text = _item.GetName();
			image.sprite = scene.ResourceHolder.decorationImagesNamed[_item.id];
			bool isActive;
			// The inventory value tells whether an owned decoration is currently active, and
			// whether the key is present tells whether it is owned.
			bool hasOwned = Models.user.townDecorationInventory.TryGetValue(_item.id, out isActive);
			costsContainer.SetActive(!hasOwned);
			if (hasOwned) {
				btnUpgrade.SetActive(false);
				btnActivate.SetActive(true);
				Color c = btnActivateImage.color;
				// An active decoration dims its button to 0.3 alpha and offers to deactivate it.
				c.a = isActive ? 0.3f : 1.0f;
				btnActivateImage.color = c;
				btnActivateText.text = Models.i18n.Get(isActive ? "deactivateTownDecoration" : "activateTownDecoration");
			} else {
				btnUpgrade.SetActive(true);
				btnActivate.SetActive(false);
				moneyIcon.SetActive(_item.currency == "money");
				coinIcon.SetActive(_item.currency == "coin");
				if (_item.currency == "money") {
					btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
					// Money prices are shown against the town's current money. Coin prices pass
					// the price as both values.
					costs.SetValues(_item.price, Models.town.wares.money);
				} else {
					btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
					costs.SetValues(_item.price, _item.price);
				}
			}
		}

		public void OnClick() {
			// Both buttons can't be visible at once, so the visible one decides the action.
			if (btnUpgrade.gameObject.activeSelf) {
				OnUpgradeButtonClick();
			} else {
				OnActivateButtonClick();
			}
		}

		public void OnActivateButtonClick() {
			if (!btnActivate.interactable || !btnActivate.gameObject.activeSelf) {
				return;
			}
			bool isActive;
			if(Models.user.townDecorationInventory.TryGetValue(_item.id, out isActive)) {
				Sound.BUTTON.Play();
				if(isActive) {
					new DeactivateTownDecoration(new ActionButton(btnActivate), _item.id).Run();
				} else {
					new ActivateTownDecoration(new ActionButton(btnActivate), _item.id).Run();
				}
			}
		}

		public void OnUpgradeButtonClick() {
			if (!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf) {
				return;
			}
			// An owned decoration is never bought again.
			if (Models.user.townDecorationInventory.ContainsKey(_item.id)) {
				return;
			}
			Sound.BUTTON.Play();
			if (_item.currency == "money") {
				// If the town lacks money, the shortfall is offered for coins. For example, with a
				// price of 1000 and 700 money, the message cites 300 missing money and the coin
				// amount, and BuyAndStart buys the rest.
				int coinsMissing = BuyAndStart.GetCoinsForCost(new Ware(_item.price));
				string title = Models.i18n.Get("buyAndStart.decoration.title");
				if (coinsMissing > 0) {
					int moneyMissing = _item.price - Models.town.wares["money"];
					string message = Models.i18n.Get("buyAndStart.decoration.resources", "num", moneyMissing.ToString("N0"));
					message += "\n" + Models.i18n.Get("buy.confirm.text", "price", coinsMissing.ToString("N0"));
					Dialog.ConfirmBuy<DefaultResult>(
						coinsMissing,
						new BuyAndStartTownDecoration(new ActionButton(btnUpgrade), _item.id, coinsMissing),
						title,
						message
					);
				} else {
					new BuyTownDecoration(new ActionButton(btnUpgrade), _item.id).Run();
				}
			} else {
				// Coin purchases always go through a confirm dialog for the price, with no custom
				// title or text.
				Dialog.ConfirmBuy<DefaultResult>(
					_item.price,
					new BuyTownDecoration(new ActionButton(btnUpgrade), _item.id),
					null,
					null
				);
			}
		}
	}
}
