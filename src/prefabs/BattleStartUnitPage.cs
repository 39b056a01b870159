/*
 * A page that assigns a unit type and an amount to one battle start position. SetData must run
 * before the page is used. It stores the controllers, shows the position's cover bonus and sets
 * the slider range. It then selects either the existing unit's type or the first free unlocked
 * type. The unit buttons, slider and text input are kept in step by the change handlers.
 * Submitting hands the position, type and slider amount back to BattleStartController and closes
 * the page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using battle;
using battle.start;
using drataVio.models;
using scene.audio;
using scene.transitions;
using System.Linq;
using static drataVio.models.Constants;

namespace prefabs {

public class BattleStartUnitPage : Page
{
    public UnitSelector[] buttons;
    public Text positionEffectValue;
    public Text positionEffectInfo;
    public Image unitImage;
    public Slider slider;
    public InputField input;
    public DamageMatrix damageMatrix;

    private BattleStartController _controller;
    private StartPositionController _position;
    private UnitController _unitController;
    private Unit _selectedUnit;

    public void SetData(BattleStartController controller, StartPositionController position, UnitController unitController, int maxSettableUnits)
    {
        _controller = controller;
        _position = position;
        _unitController = unitController;
        positionEffectValue.text = "+" + _position.con.effectValue + "%";
        positionEffectInfo.text = Models.i18n.Get("coverInfo", "num", _position.con.effectValue);
        // The unit controller is tested as a bool, and without one the current amount counts as 0.
        var amount = _unitController ? _unitController.model.amount : 0;
        // With units already placed the slider can go down to 0, otherwise the minimum is 1. The
        // maximum adds the free capacity to the current amount. For example, 20 placed with 30
        // settable gives a range of 0 to 50 starting at 20, and an empty position with 30 settable
        // gives 1 to 30 starting at 30.
        slider.minValue = amount > 0 ? 0 : 1;
        slider.maxValue = amount + maxSettableUnits;
        slider.value = amount > 0 ? amount : slider.maxValue;
        input.text = slider.value.ToString();
        if (_unitController)
        {
            ChangeUnit(unitController.model.type);
        }
        else
        {
            // if the user wants to create a group or assign a new unit select the first free unit type
            // we use the UnitSelector buttons as sorted list.
            foreach (var unitSelector in buttons)
            {
                // If every button's type is already assigned or locked, nothing is selected and
                // _selectedUnit keeps its previous value.
                if (controller.IsTypeAssigned(unitSelector.name))
                {
                    continue;
                }
                if (!Models.con.units[unitSelector.name].IsUnlocked())
                {
                    continue;
                }             
                ChangeUnit(unitSelector.name);
                break;
            }
        }
    }

    public override String GetTitle()
    {
        // Positions are zero-based in the config, so position 0 is shown as 1.
        return Models.i18n.Get("battlePosition") + ": " + (_position.con.position + 1);
    }

    public void OnUnitButtonClick(String unitType)
    {
        // Re-selecting the position's own current type is always allowed. Any other type already
        // assigned elsewhere is ignored without a sound.
        if (_unitController == null ||  _unitController.model.type != unitType)
        {
            if (_controller.IsTypeAssigned(unitType))
            {
                return;
            }
        }
        Sound.BUTTON.Play();
        ChangeUnit(unitType);
    }

    private void ChangeUnit(String unitType)
    {
        var unit = Models.con.units[unitType];
        // A locked type is ignored, leaving the previous selection and button states unchanged.
        if (!unit.IsUnlocked())
        {
            return;
        }
        _selectedUnit = unit;
        // The unit image follows the user's current skin.
        var skinItem = Models.con.skinItems[Models.user.currentSkin];
        unitImage.sprite = _selectedUnit.GetSkinnedImage(skinItem);
        foreach (var unitSelector in buttons)
        {
            if (unitSelector.name == unitType)
            {
                unitSelector.Select();
            }
            else
            {
                unitSelector.Unselect();
            }

            // Locked buttons are disabled after Select or Unselect, so disabled is the last state
            // applied to them.
            if (!Models.con.units[unitSelector.name].IsUnlocked())
            {
                unitSelector.Disable();
            }
        }

        damageMatrix.ShowWith(_selectedUnit);
    }

    public void OnInputChange()
    {
        // An empty field is left alone so the user can clear it while typing, and text that fails
        // to parse also leaves the slider unchanged.
        if (String.IsNullOrEmpty(input.text))
        {
            return;
        }
        float value;
        if (Single.TryParse(input.text, out value))
        {
            slider.value = value;
        }
    }

    public void OnSliderChange()
    {
        input.text = slider.value.ToString();
    }

    public void OnSubmitClick()
    {
        Sound.BUTTON.Play();
        // The float slider value is truncated to an int amount.
        _controller.OnUnitPageSubmit(_position, _selectedUnit.type, (int)slider.value);
        Close();
    }
}
}
