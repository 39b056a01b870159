using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

namespace prefabs {
public static class BuildingHelper {
    /// <summary>
    /// The upgrade click of a building: a running upgrade is finished for coins; otherwise the
    /// upgrade starts with UpgradeBuilding when wares and a job slot suffice, or with
    /// BuyAndStartBuilding for the coins that make up what is short. Nothing happens for a building
    /// that may not be upgraded.
    /// </summary>
    public static void HandleUpgrade(UpgradeButton2 button, Town.Building building) {
        if(!button.interactable) {
            return;
        }
        Sound.BUTTON.Play();

        switch(Models.town.MayUpgrade(building)) {
            case Town.FailureReason.Upgrading:
                Town.NextEntry next = building.GetNext();
                Dialog.ConfirmBuy(next.GetCompletionCoins(), new FinishNext(new ActionButton(button), next.nextID));
                break;
            case Town.FailureReason.None:
                if(Models.town.IsCoinlessUpgrade(building)) {
                    new UpgradeBuilding(new ActionButton(button), building.type).Run();
                    break;
                }
                // Missing wares and a busy job slot are both paid for in coins.
                int coins = BuyAndStart.GetCoinsForCost(building.upgradeCosts) + Models.town.GetJobCoins();
                string message = Models.i18n.Get("buyAndStart.building.resources") + "\n" +
                    Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0"));
                Dialog.ConfirmBuy(coins, new BuyAndStartBuilding(new ActionButton(button), building.type, coins),
                    Models.i18n.Get("buyAndStart.building.title"), message);
                break;
        }
    }
}
}
