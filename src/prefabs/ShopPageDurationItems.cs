/*
 * Builds the row of duration items once, in ascending sort order from the constants, and keeps
 * each item's countdown current. Every User change calls UpdateState on all items, which restarts
 * their expiry timers. The subscription exists only while the page is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPageDurationItems : MonoBehaviour {
        public ShopItemDuration itemPrefab;
        public LayoutGroup      itemContainer;

        private List<ShopItemDuration> _shopItems;

        void Awake() {
            _shopItems = new List<ShopItemDuration>(Models.con.durationItems.Count);
            foreach(Constants.DurationItem item in Models.con.durationItems.Values.OrderBy(e => e.sort)) {
                var instance = itemContainer.AddInstance(itemPrefab);
                instance.Init(new DurationItemModel(item));
                _shopItems.Add(instance);
            }
            // Width is updated after all items are added so that it covers the whole row.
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
            foreach (ShopItemDuration item in _shopItems) {
                item.UpdateState();
            }
        }

        /// <summary>
        /// Any existing selection is kept. Otherwise this clicks the first item whose model reports
        /// isActive, since IsBuyable returns true for every duration item, and falls back to the
        /// first item in the row.
        /// </summary>
        private void PreSelectOneItem() {
            if (_shopItems.Any(i => i.IsSelected()) || _shopItems.Count == 0) return;
            foreach (ShopItemDuration item in _shopItems) {
                if (item.IsBuyable() && item.GetModel().isActive) {
                    item.OnClick();
                    return;
                }
            }
            foreach (ShopItemDuration item in _shopItems) {
                if (item.IsBuyable()) {
                    item.OnClick();
                    return;
                }
            }
            _shopItems.First().OnClick();
        }
    }
}
