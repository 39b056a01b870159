/*
 * Shows the town's money economy: production efficiency, stored money against its cap, and one
 * item per money-producing building. Refresh runs only from Town.Changed while the page is
 * enabled, because OnEnable subscribes and OnDisable unsubscribes; enabling the page does not call
 * Refresh itself. Each refresh redraws both gauges and then rebuilds the building list from a
 * pooled set of MoneyInfoItem objects.
 */
using drataVio.core;
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

public class MoneyPage : Page
{
    public Image  productionDisplay;
    public Image  productionDisplayBg;
    public Text   productionText;
    public Text   productionPercent;
    public Image  storageDisplay;
    public Text   storageText;
    public Text   storagePercent;
    public Transform   moneyInfoContainer;
    public MoneyInfoItem moneyInfoPrefab;
    public Sprite redIconBg;
    public Sprite greenIconBg;

    /// <summary>
    /// Pool of MoneyInfoItem instances for the building list, created in Awake from
    /// moneyInfoPrefab.
    /// </summary>
    private GOPool<MoneyInfoItem>    _moneyInfoItems;

    public override string GetTitle()
    {
        return Models.i18n.Get("moneyOverview");
    }

    private void Awake()
    {
        _moneyInfoItems = GOPool.Create(moneyInfoPrefab);
    }

    private void OnEnable()
    {
        Town.Changed += OnTownChanged;
    }

    private void OnDisable()
    {
        Town.Changed -= OnTownChanged;
    }

    private void OnTownChanged()
    {
        Refresh();
    }

    private void Refresh()
    {
        SetProduction();
        SetStorage();

        // Mark before the loop and Trim after it bracket every AddTo call of one refresh, so the
        // list is rebuilt from the pool on each pass.
        _moneyInfoItems.Mark();

        foreach (var building in Models.town.buildings.Values)
        {
            var type = Models.con.buildings[building.type];
            // A building gets an item only if its configured type has resource "money" and clazz
            // "production"; a building with any other resource or class is skipped.
            if (type.resource != "money" || type.clazz != "production") continue;
            _moneyInfoItems.AddTo(moneyInfoContainer).Init(building);
        }

        _moneyInfoItems.Trim();
    }

    private void SetProduction()
    {
        var efficiency    = Models.town.GetEnergyLevel();
        // Both images share one sprite, chosen by a 0.9 threshold: efficiency 0.9 gives green,
        // 0.89 gives red.
        productionDisplayBg.sprite = productionDisplay.sprite = efficiency >= 0.9f ? greenIconBg : redIconBg;
        productionDisplay.fillAmount = efficiency;
        // The production figure is the town's maximum money production scaled by efficiency. For
        // example, a maximum of 1000 at 0.75 shows 750.
        productionText.text = Models.i18n.Get("outpost.resourceData.text",
                                              "prod", (Models.town.maxProduction["money"] * efficiency).ToString("N0"));
        productionPercent.text = efficiency.ToString("P0");
    }

    private void SetStorage()
    {
        var  money     = Models.town.wares.money;
        int  maxMoney  = Models.town.maxWares.money;
        // The float cast keeps the fraction. With integer division, 250 / 1000 would be 0 instead
        // of 0.25, and the fill amount and percentage would read empty.
        var  percent   = (float)money / maxMoney;
        storageDisplay.fillAmount = percent;
        storageText.text = money.ToString("N0") + " / " + maxMoney.ToString("N0");
        storagePercent.text = percent.ToString("P0");
    }
}
