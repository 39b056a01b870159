/*
 * Lets the player pick a unit type and a unit count for one defense position, and shows the
 * position's cover bonus and the chosen unit's damage matrix. SetData sizes the slider from the
 * units already stationed plus the free capacity passed in. It then preselects either the
 * stationed unit's type or the first unlocked type that is not assigned elsewhere. Clicks go
 * through ChangeUnit, which updates the image, the button highlights and the matrix. Saving sends
 * the position, type and truncated count to the controller and closes the window.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using battle.defense;
using drataVio;
using drataVio.models;
using drataVio.core;
using scene.audio;
using scene.ui;

namespace prefabs {
public class BattleDefenseUnitPage: Page {
    public UnitSelector[] buttons;

    public Text positionEffectValue;
    public Text positionEffectInfo;

    public Image unitImage;
    public Slider slider;
    public InputField input;

    public DamageMatrix damageMatrix;

    private BattleDefenseController _controller;
    private DefensePositionController _position;
    private battle.UnitController _unitController;
    private Constants.Unit _selectedUnit;

    public void SetData(BattleDefenseController controller, DefensePositionController position, battle.UnitController unitController, int maxUnits) {
        _controller = controller;
        _position = position;
        _unitController = unitController;

        positionEffectValue.text = "+" + _position.con.effectValue + "%";
        positionEffectInfo.text = Models.i18n.Get("coverInfo", "num", _position.con.effectValue);

        int amount = (unitController ? unitController.model.amount : 0);
        // An occupied position can be emptied to zero, while an empty one needs at least one unit.
        // For example, 4 stationed units with maxUnits 6 gives a range of 0 to 10 starting at 4,
        // and no units gives 1 to 6 starting at 1.
        slider.minValue = (amount > 0 ? 0 : 1);
        slider.maxValue = amount + maxUnits;
        slider.value =  (amount > 0 ? amount : slider.minValue);
        input.text = slider.value.ToString();

        if(unitController) {
            ChangeUnit(unitController.model.type);
        } else {
            // The first free unlocked type is selected.
            foreach(UnitSelector btn in buttons) {
                if(controller.IsTypeAssigned(btn.name)) continue;
                if(!Models.con.units[btn.name].IsUnlocked()) continue;
                ChangeUnit(btn.name);
                break;
            }
        }
    }

    public override string GetTitle() {
        return Models.i18n.Get("battlePosition") + ": " + (_position.con.position + 1);
    }

    public void OnUnitButtonClick(string unitType) {
        // A type already assigned elsewhere is refused, except the type this position already
        // holds, which can be picked again.
        if(!_unitController || _unitController.model.type != unitType) {
            if(_controller.IsTypeAssigned(unitType)) return;
        }

        scene.audio.Sound.BUTTON.Play();
        ChangeUnit(unitType);
    }

    private void ChangeUnit(String unitType) {
        Constants.Unit selectedUnit = Models.con.units[unitType];
        // A locked type is ignored and the previous selection stays.
        if(!selectedUnit.IsUnlocked()) return;
        _selectedUnit = selectedUnit;

        Constants.SkinItem currentSkin = Models.con.skinItems[Models.user.currentSkin];
        unitImage.sprite = _selectedUnit.GetSkinnedImage(currentSkin);

        foreach(UnitSelector button in buttons) {
            if(button.name == unitType) {
                button.Select();
            } else {
                button.Unselect();
            }

            // Dimming runs after the highlight colour is set, so Select and Unselect do not
            // overwrite it.
            if(!Models.con.units[button.name].IsUnlocked()) {
                button.Disable();
            }
        }

        damageMatrix.ShowWith(_selectedUnit);
    }

    public void OnInputChange() {
        float value;
        if(!string.IsNullOrEmpty(input.text) && float.TryParse(input.text, out value)) {
            slider.value = value;
        }
    }

    public void OnSliderChange() {
        input.text = slider.value.ToString();
    }

    public void OnSaveSetupClick() {
        scene.audio.Sound.BUTTON.Play();
        _controller.OnUnitPageSubmit(_position, _selectedUnit.type, (int) slider.value);
        Close();
    }
}
}
