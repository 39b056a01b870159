/*
 * Builds the row of premium items once from the constants, in ascending sort order. While the page
 * is enabled, every User change refreshes each item's price or active marker, and an item is
 * preselected on enable.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPagePremiumItems : MonoBehaviour {
        public ShopItemPremium itemPrefab;
        public LayoutGroup     itemContainer;

        private List<ShopItemPremium> _shopItems;
        
        void Awake() {
            _shopItems = new List<ShopItemPremium>(Models.con.premiumItems.Count);
            foreach(Constants.PremiumItem item in Models.con.premiumItems.Values.OrderBy(e => e.sort)) {
                var instance = itemContainer.AddInstance(itemPrefab);
                instance.Init(new PremiumItemModel(item));
                _shopItems.Add(instance);
            }
            // This runs after the loop so that the scroll width covers every added item.
            Utilities.UpdateScrollableWidth(itemContainer, _shopItems);
        }
        
        void OnEnable() {
            ChangeEventSource<User>.Changed += OnUserChanged;
            PreSelectOneItem();
        }

        void OnDisable(){
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        void OnUserChanged() {
            foreach (ShopItemPremium item in _shopItems) {
                item.UpdateState();
            }
        }

        /// <summary>
        /// With no current selection, the first item that is not yet active is clicked; if all are
        /// active, the first item is. An empty row is left alone, since First would throw on it.
        /// </summary>
        private void PreSelectOneItem() {
            if (_shopItems.Any(i => i.IsSelected()) || _shopItems.Count == 0) return;
            foreach (ShopItemPremium item in _shopItems) {
                if (item.IsBuyable()) {
                    item.OnClick();
                    return;
                }
            }
            _shopItems.First().OnClick();
        }
    }
}
