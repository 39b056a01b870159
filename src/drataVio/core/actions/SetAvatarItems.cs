/*
 * Saves the chosen avatar items and their coin price, and on success records one GameAnalytics
 * coin sink event for each item that was not already owned.
 */
using System.Linq;
using GameAnalyticsSDK;
using drataVio.models;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SetAvatarItems : AbstractUserAction<DefaultResult> {
        private readonly int[] _boughtItems;

        public SetAvatarItems(ActionButton button, int[] avatarItems, int coinPrice) :
            base("setAvatarItems", button) {
            
            AddField("params", JsonConvert.SerializeObject(new { avatarItems, coinPrice }));
            // Computed at construction from ownership before the request; Except also drops
            // duplicates, so [3,5,5,8] with 3 owned gives [5,8].
            _boughtItems = avatarItems.Except(Models.user.avatarItems.Keys).ToArray();
        }

        protected override void OnSuccess (DefaultResult result) {
            foreach (int itemID in _boughtItems) {
                // The price of each item is looked up in the config's avatar item catalog.
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", Models.con.avatarItems[itemID].price, "buyAvatarItem", itemID.ToString());
            }
        }
    }
}
