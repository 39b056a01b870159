/*
 * Shows the details of the building set through SetType, rebuilt from Models.town on each
 * Town.Changed while the page is enabled. Refresh drops the running timer, hides the optional
 * parts and lets MayUpgrade choose one state: a requirement text, a max-level text, a running
 * upgrade with countdown and completion price, or the costs with the effect gain. In the running
 * state a timer updates the countdown and price, and disabling the page removes both the handler
 * and the timer. Clicks go to BuildingHelper.HandleUpgrade with the building looked up at that
 * moment.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.models;
using drataVio.models.types;

namespace prefabs {
/// <summary>
/// Details of one building: description, level, effect and its gain, and the upgrade with its
/// costs; an upgrade under way shows its countdown and can be completed for coins.
/// </summary>
public class BuildingUpgradePage : Page {
    public Image image;
    public Text description;
    public Text levelText;
    public Image effectIcon;
    public Text effect;
    public Text effectGain;
    public Text requirementText;
    public GameObject costsContainer;
    public UpgradeResource money;
    public UpgradeResource cattle;
    public UpgradeResource gold;
    public UpgradeResource fur;
    public UpgradeResource wood;
    public UpgradeResource time;
    public Text countdown;
    public UpgradeButton2 btnUpgrade;

    /// <summary>
    /// Must name a building of the town before the page is shown, as GetTitle and Refresh index the
    /// buildings with it.
    /// </summary>
    private string _type;
    /// <summary>
    /// At most one at a time; set only while an upgrade is under way.
    /// </summary>
    private TimerController.Timer _timer;

    public override string GetTitle() {
        return Models.town.buildings[_type].GetName();
    }

    /// <summary>
    /// Set before the page is shown; enabling fills it.
    /// </summary>
    public void SetType(string type) {
        _type = type;
    }

    void OnEnable() {
        Town.Changed += Refresh;
    }

    void OnDisable() {
        Town.Changed -= Refresh;
        // Without this the timer would keep writing to the countdown of a hidden page.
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
        image.sprite = building.GetCon().image;
        description.text = building.GetDescription();
        // For level 3 of a maximum of 10 this gives the localized level word and "3", then " | 10"
        // passed through Color with a grey hex.
        levelText.text = Models.i18n.Get("level") + " " + building.level + (" | " + building.GetCon().maxLevel).Color("#878787");
        effectIcon.sprite = building.GetProductionIcon();
        effect.text = building.GetPrimaryEffect();
        // Always filled, but shown only in the None state below.
        effectGain.text = building.GetPrimaryEffectGain();

        requirementText.SetActive(false);
        costsContainer.SetActive(false);
        // Everything optional is hidden first so parts of an earlier state never stay visible.
        effectGain.SetActive(false);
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
                // No label is set here; OnTick sets it together with the price.
                btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                btnUpgrade.SetActive(true);
                countdown.SetActive(true);
                Town.NextEntry next = building.GetNext();
                // Filled at once with the seconds from server time to the end, e.g. 90 when the
                // upgrade ends 90 seconds from now, so countdown and price are right before the
                // timer's first callback.
                OnTick((next.dtEnd - drataVio.App.ServerNow).TotalSeconds);
                _timer = TimerController.RegisterTimer(next.dtEnd, OnTick, 1);
                break;
            case Town.FailureReason.None:
                btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
                btnUpgrade.SetActive(true);
                effectGain.SetActive(true);
                SetCosts(building.upgradeCosts);
                time.SetBuildingTime(building.upgradeDuration);
                costsContainer.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Only the wares the upgrade needs are shown.
    /// </summary>
    private void SetCosts(Ware costs) {
        Ware wares = Models.town.wares;
        SetCost(money, costs.money, wares.money);
        SetCost(cattle, costs.cattle, wares.cattle);
        SetCost(gold, costs.gold, wares.gold);
        SetCost(fur, costs.fur, wares.fur);
        SetCost(wood, costs.wood, wares.wood);
    }

    /// <summary>
    /// A cost of zero hides the entry, e.g. 500 money and 0 wood shows only money; the values are
    /// set on hidden entries too.
    /// </summary>
    private static void SetCost(UpgradeResource resource, int cost, int available) {
        resource.SetActive(cost > 0);
        resource.SetValues(cost, available);
    }

    /// <summary>
    /// The completion price falls with the time left, so the label follows each tick.
    /// </summary>
    private void OnTick(double remaining) {
        countdown.text = Utilities.FormatTime(remaining);
        // The price is recomputed from the seconds left on every call.
        btnUpgrade.SetLabel(Models.i18n.Get("nextListComplete", "price", BuyAndStart.GetCoinsForTime(remaining)));
    }

    public void OnUpgradeClick() {
        BuildingHelper.HandleUpgrade(btnUpgrade, Models.town.buildings[_type]);
    }
}
}
