/*
 * Groups Unity Buttons or UpgradeButton2 controls that are switched on and off together. Each
 * constructor leaves the unused array empty rather than null, so both loops always run safely.
 */
using prefabs;
using UnityEngine.UI;

namespace drataVio.core.actions {
public class ActionButton {

	private readonly Button[] _buttons;
	private readonly UpgradeButton2[] _upgradeButton2s;

	public ActionButton(params Button[] buttons) {
		_buttons = buttons;
		_upgradeButton2s = new UpgradeButton2[]{};
	}
	
	public ActionButton(params UpgradeButton2[] upgradeButton2s) {
		_upgradeButton2s = upgradeButton2s;
		_buttons = new Button[]{};
	}

	public ActionButton() {
		_upgradeButton2s = new UpgradeButton2[]{};
		_buttons = new Button[]{};
	}

	public void DisableButton() {
		foreach (var button in _buttons) {
			button.interactable = false;
		}
		foreach (var ub2 in _upgradeButton2s) {
			ub2.interactable = false;
		}
	}
	
	public void EnableButton() {
		foreach (var button in _buttons) {
			button.interactable = true;
		}
		foreach (var ub2 in _upgradeButton2s) {
			ub2.interactable = true;
		}
	}
}
}
