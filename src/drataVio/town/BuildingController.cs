/*
 * Shows one town building: the built or ruined model by level, its level or upgrade progress in a
 * text label, sale and upgrade markers, and highlight materials while it is hovered or selected.
 * SetData feeds a building in. A pending upgrade is kept in _nextBuilding, and a timer writes its
 * percentage each second until ClearUpgradeInfo drops it. _nextBuilding decides what the label
 * shows, and the hover and select flags together decide which material set is on the renderers.
 */
using System;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Utilities = drataVio.core.Utilities;

namespace drataVio.town
{
    public class BuildingController : MonoBehaviour
    {
        [Serializable]
        public class MaterialArray
        {
            public Material[] materials;
        }

        public GameObject built;
        public GameObject ruin;
        public Image upgradingIcon;
        public Text infoText;
        public Renderer[] hoverRenderers;
        public MaterialArray[] hoverMaterials;
        public GameObject upArrow;
        public GameObject forSaleIcon;

        Town.NextEntry _nextBuilding;
        TimerController.Timer _timer;

        bool _selected;
        bool _hovered;

        //We save the original material so we can revert it later
        Material[][] _originalMaterials;

        Settings.SettingChanged _onBuildingLevelChanged;

        void Start()
        {
            // Captured before any highlight is applied, so UpdateShader can restore the renderers'
            // own materials. hoverMaterials must line up with hoverRenderers by index.
            _originalMaterials = Array.ConvertAll(hoverRenderers, rend => rend.sharedMaterials);

            // The handler stays while this object lives, also when it is disabled; OnDestroy
            // removes it.
            _onBuildingLevelChanged = a => SetInfoTextVisibility();
            Settings.BUILDING_LEVEL.Changed += _onBuildingLevelChanged;
        }

        void OnDestroy()
        {
            Settings.BUILDING_LEVEL.Changed -= _onBuildingLevelChanged;
        }

        void OnEnable()
        {
            SetInfoTextVisibility();
        }

        void OnDisable()
        {
            // The timer stops while the object is disabled, but _nextBuilding stays set.
            ClearTimer();
        }

        void SetInfoTextVisibility()
        {
            // There are three cases. With no upgrade and the level setting on, the level shows at
            // max size 60. A running upgrade shows its percentage at max size 40, whatever the
            // setting. Otherwise the label is hidden.
            if (Settings.BUILDING_LEVEL.IsEnabled() && _nextBuilding == null)
            {
                infoText.SetActive(true);
                infoText.resizeTextMaxSize = 60;
            }
            else if (_nextBuilding != null)
            {
                infoText.SetActive(true);
                infoText.resizeTextMaxSize = 40;
            }
            else
            {
                infoText.SetActive(false);
            }
        }

        public void SetData(Town.Building building)
        {
            SetLevel(building.level);
            SetUpgradeInfo(building.GetNext());

            var mayUpgrade = Models.town.MayUpgrade(building) == Town.FailureReason.None;
            // A building at level 0 or below is offered for sale when it may be upgraded. A built
            // one shows the arrow only when its upgrade also needs no coins.
            forSaleIcon.SetActive(building.level <= 0 && mayUpgrade);
            upArrow.SetActive(building.level > 0 && mayUpgrade && Models.town.IsCoinlessUpgrade(building));

            // During an upgrade the label holds OnSecondTick's percentage, so the level is written
            // only when no upgrade is pending. Level 0 leaves the label empty.
            if (_nextBuilding == null)
            {
                infoText.text = building.level == 0 ? string.Empty : building.level.ToString();
            }
        }

        public void SetSimple(bool show)
        {
            SetLevel(show ? 1 : 0);
            // Drops any running upgrade timer and display without touching the sale or arrow
            // markers.
            ClearTimer();
            ClearUpgradeInfo();
        }

        void SetLevel(int level)
        {
            built.SetActive(level > 0);
            ruin.SetActive(level <= 0);
        }

        void SetUpgradeInfo(Town.NextEntry nextBuilding)
        {
            // Stopping the old timer first keeps repeated SetData calls from stacking timers on
            // one label.
            ClearTimer();

            if (nextBuilding != null)
            {
                _nextBuilding = nextBuilding;
                upgradingIcon.SetActive(true);
                SetInfoTextVisibility();

                // ClearUpgradeInfo is passed as the last callback, and it removes the upgrade
                // display when called.
                _timer = TimerController.RegisterTimer(
                    nextBuilding.dtEnd,
                    OnSecondTick,
                    1,
                    ClearUpgradeInfo
                );
            }
            else
            {
                ClearUpgradeInfo();
            }
        }

        void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        void ClearUpgradeInfo()
        {
            _nextBuilding = null;
            upgradingIcon.SetActive(false);
            SetInfoTextVisibility();
        }

        void OnSecondTick(double remaining)
        {
            if (_nextBuilding == null)
            {
                return;
            }

            // Progress comes from the remaining seconds: a 600-second upgrade with 150 left gives
            // 1 - 150/600 = 0.75, which P0 formats as 75 percent in the current culture's style.
            var timeForUpgrade = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;

            var progress = 1 - (remaining / timeForUpgrade);

            var text = progress.ToString("P0");
            // The text is assigned only when the rounded percentage changes.
            if (text != infoText.text)
            {
                infoText.text = text;
            }
        }

        public void Hover()
        {
            if (_hovered)
            {
                return;
            }

            _hovered = true;
            UpdateShader();
        }

        public void Unhover()
        {
            if (!_hovered)
            {
                return;
            }

            _hovered = false;
            UpdateShader();
        }

        public void Select()
        {
            if (_selected)
            {
                return;
            }

            // The button sound plays only on the change to selected, not on repeated calls.
            _selected = true;
            Sound.BUTTON.Play();
            UpdateShader();
        }

        public void Unselect()
        {
            if (!_selected)
            {
                return;
            }

            _selected = false;
            UpdateShader();
        }

        public void UnhoverAndUnselect()
        {
            if (!_hovered && !_selected)
            {
                return;
            }

            _hovered = false;
            _selected = false;
            UpdateShader();
        }


        void UpdateShader()
        {
            // Hovered and selected both give the highlight materials. The saved originals return
            // only when neither flag is set.
            if (_selected || _hovered)
            {
                for (int i = 0, n = hoverRenderers.Length; i < n; i++)
                {
                    hoverRenderers[i].sharedMaterials = hoverMaterials[i].materials;
                }
            }
            else
            {
                for (int i = 0, n = hoverRenderers.Length; i < n; i++)
                {
                    hoverRenderers[i].sharedMaterials = _originalMaterials[i];
                }
            }
        }
    }
}
