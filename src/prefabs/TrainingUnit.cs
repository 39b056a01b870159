/*
 * One unit entry of the training screen, used both in the navigation list and in the selected-unit
 * display. On enable it shows the battle unit and its paired defense unit in the user's current
 * skin, faded and with an unlock hint while the unit is locked. Refresh writes the draft bonuses
 * and colours each one that differs from the town's saved value. A click on an unlocked entry
 * selects it in the parent window.
 */
using drataVio.attribute;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class TrainingUnit : MonoBehaviour {

    	/// <summary>
    	/// Applied to bonuses whose draft value differs from the town's saved value; matching
    	/// bonuses take the default colour.
    	/// </summary>
    	static readonly Color _dirtyColor   = new Color32(  0, 170,  61, 255);
		static readonly Color _defaultColor = new Color32(235, 235, 235, 255);

		public Training parent;

		public CanvasGroup unit;

		public GameObject locked;
		public Text unlockHint;

		public Text title;
		public Image icon;

		public Image imageDefense;
		public Image imageBattle;

		public Text powerBonus;
		public Text healthBonus;
		public Text medEvacBonus;

		/// <summary>
		/// Key into Models.con.units and Models.town.training; it is set in the scene or through
		/// SetUnitType.
		/// </summary>
		[IgnoreOnCheck]
		public string type;

        public void SetUnitType (string unitType) {
        	type = unitType;
        }
		void OnEnable () {
			Constants.SkinItem skin         = Models.con.skinItems[Models.user.currentSkin];
			Constants.Unit battleUnit       = Models.con.units[type];
			// The defense image comes from the defense unit mapped to this battle unit type.
			Constants.Unit defenseUnit      = Models.con.units[Models.con.battleUnit2defenseUnit[type]];

			title.text                      = battleUnit.GetTitle();
			icon.sprite                              = battleUnit.typeIcon;
			imageBattle.sprite                      = battleUnit.GetSkinnedImage(skin);
			imageDefense.sprite                     = defenseUnit.GetSkinnedImage(skin);

			bool isUnlocked = battleUnit.IsUnlocked();
			locked.SetActive(!isUnlocked);
			if(!isUnlocked) {
				unlockHint.text = Models.i18n.Get("training.unlockHint", "building", Models.i18n.Get("building.main.name").Color("#01ADEF"), "level", battleUnit.mainLevel.ToString("N0").Color("#00AA3D"));
			}
			// Locked units fade to 0.2 opacity.
			unit.alpha = isUnlocked ? 1 : 0.2f;
		}
    	public void Refresh (Town.UnitTraining currentTraining) {
    		SetBonuses(currentTraining);
    		SetDirtyStates(currentTraining);
    	}

		void SetBonuses (Town.UnitTraining training) {
			// A value of zero or less shows "--".
			powerBonus.text = training.power > 0 ? "+" + training.power.ToString("N0") + "%" : "--";
			healthBonus.text = training.health > 0 ? "+" + training.health.ToString("N0") + "%" : "--";
			medEvacBonus.text = training.medEvac > 0 ? "+" + training.medEvac.ToString("N0") + "%" : "--";
		}
		void SetDirtyStates (Town.UnitTraining currentTraining) {
			Town.UnitTraining town = Models.town.training[type];
			powerBonus.color = town.power == currentTraining.power ? _defaultColor : _dirtyColor;
			healthBonus.color = town.health == currentTraining.health ? _defaultColor : _dirtyColor;
			medEvacBonus.color = town.medEvac == currentTraining.medEvac ? _defaultColor : _dirtyColor;
		}

    	public void OnClick () {
    		// Does nothing without a parent window or while the unit is locked.
    		if((parent == null) || !Models.con.units[type].IsUnlocked()) return;
    		scene.audio.Sound.BUTTON.Play();
			parent.ActivateUnit(this);
		}
    }
}
