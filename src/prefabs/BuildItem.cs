/*
 * Renders one building's row from Models.town each time Town.Changed fires, picking one of four
 * states from MayUpgrade: a requirement text, a max-level text, a countdown with a complete
 * button, or the money and time costs with an upgrade button. Each refresh first drops the
 * previous countdown timer and hides every optional part, so only the parts of the current state
 * and at most one timer remain. Clicks go to BuildingHelper.HandleUpgrade. Init must be paired
 * with DeInit, as the handler otherwise stays on the static event.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.models;

namespace prefabs {
/// <summary>
/// One building of the build overlay with its level, costs or requirement, and the upgrade button;
/// follows the town between Init and DeInit.
/// </summary>
public class BuildItem : MonoBehaviour {
    public Text titleText;
    public Image image;
    public Text levelText;
    public Text requirementText;
    public GameObject costsContainer;
    public UpgradeResource money;
    public UpgradeResource time;
    public Text countdown;
    public UpgradeButton2 btnUpgrade;

    /// <summary>
    /// Key into Models.town.buildings; the building is looked up again on each refresh and click
    /// instead of keeping the object passed to Init.
    /// </summary>
    private string _type;
    /// <summary>
    /// Set only in the Upgrading state; ClearTimer drops it on each refresh and on DeInit.
    /// </summary>
    private TimerController.Timer _timer;

    /// <summary>
    /// Subscribing runs Refresh at once when the town has arrived.
    /// </summary>
    public void Init(Town.Building building) {
        _type = building.type;
        Town.Changed += Refresh;
    }

    public void DeInit() {
        Town.Changed -= Refresh;
        // Without this the countdown timer would keep calling OnTick after the row is released.
        ClearTimer();
    }

    private void ClearTimer() {
        if(_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }
    }

    private void Refresh() {
        ClearTimer();
        Town.Building building = Models.town.buildings[_type];
        titleText.text = building.GetName();
        image.sprite = building.GetCon().image;
        levelText.text = Models.i18n.Get("level") + " " + building.level;

        // All optional parts start hidden; the switch shows only those of the chosen state, and a
        // reason with no case leaves them all hidden.
        requirementText.SetActive(false);
        costsContainer.SetActive(false);
        countdown.SetActive(false);
        btnUpgrade.SetActive(false);

        switch(Models.town.MayUpgrade(building)) {
            case Town.FailureReason.Requirements:
                requirementText.text = Models.town.GetRequirementText(building);
                requirementText.SetActive(true);
                break;
            case Town.FailureReason.MaxLevel:
                requirementText.text = Models.i18n.Get("maxLevelReached");
                requirementText.SetActive(true);
                break;
            case Town.FailureReason.Upgrading:
                btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                btnUpgrade.SetLabel(Models.i18n.Get("building.complete"));
                btnUpgrade.SetActive(true);
                countdown.SetActive(true);
                // OnTick is not called here, so the countdown keeps its earlier text until the
                // timer first calls back.
                _timer = TimerController.RegisterTimer(building.GetNext().dtEnd, OnTick, 1);
                break;
            case Town.FailureReason.None:
                btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
                btnUpgrade.SetActive(true);
                // Only the money cost is weighed against the town's stock in this row.
                money.SetValues(building.upgradeCosts.money, Models.town.wares.money);
                time.SetBuildingTime(building.upgradeDuration);
                costsContainer.SetActive(true);
                break;
        }
    }

    private void OnTick(double remaining) {
        countdown.text = Utilities.FormatTime(remaining);
    }

    public void OnUpgradeClick() {
        // Looked up at click time so the helper sees the building's current state.
        BuildingHelper.HandleUpgrade(btnUpgrade, Models.town.buildings[_type]);
    }
}
}
