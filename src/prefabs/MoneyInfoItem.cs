/*
 * Fills one row of a building overview with name, level, production and storage. Production
 * buildings above level 0 show their primary effect times the town energy level, and their own
 * stored wares. Storage buildings show the town-wide stock of their resource. A building at level
 * 0 shows dashes, hides the slider and is drawn in translucent grey.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
  public class MoneyInfoItem : MonoBehaviour {
    public Text buildingName;
    public Text productionDisplay;
    public Slider storageDisplay;
    public Text storageText;
    public Text levelText;

    /// <summary>
    /// Rows for built buildings use this near-white. Unbuilt rows use the half-transparent grey.
    /// </summary>
    private readonly Color white = new Color32(235, 235, 235, 255);
    private readonly Color lightGrey = new Color32(157, 157, 157, 128);

    public void Init(Town.Building building) {
      Constants.Building buildingRef = building.GetCon();

      float production = 0;
      int storage = 0;
      int maxStorage = 0;
      if (buildingRef.clazz == "production" && building.level > 0) {
        // For example, a primary effect of 120 at energy level 0.5 gives 60, shown with thousands
        // separators and no decimals.
        production = building.primaryEffect * Models.town.GetEnergyLevel();
        storage = Models.wares.buildings[building.type].wares;
        maxStorage = Models.wares.buildings[building.type].maxWares;
      } else if (buildingRef.clazz == "storage") {
        // A storage building reads these values even at level 0, but the level checks below then
        // hide the slider and replace the text with a dash.
        storage = Models.town.wares[buildingRef.resource];
        maxStorage = Models.town.maxWares[buildingRef.resource];
      }

      // update texts
      buildingName.text = building.GetName();
      levelText.text = building.level > 0 ? building.level.ToString() : "-";
      // A production of zero, for example at energy level 0, shows a dash instead of the localized
      // rate.
      productionDisplay.text = production > 0 ? Models.i18n.Get("outpost.resourceData.text", "prod", production.ToString("N0")) : "-";

      // fill storage details
      storageDisplay.SetActive(building.level > 0);
      storageDisplay.maxValue = maxStorage;
      storageDisplay.value = storage;
      storageText.text = building.level > 0 ? storage.ToString("N0") + " / " + maxStorage.ToString("N0") : "-";

      // apply color scheme
      var color = building.level > 0 ? white : lightGrey;
      storageText.color = color;
      productionDisplay.color = color;
      levelText.color = color;
      buildingName.color = color;
    }
  }
}
