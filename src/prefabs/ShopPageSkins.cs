/*
 * Builds the skin row once, leaving out the skin whose type is "default" and placing the highest
 * sort value first. While the page is enabled, every User change updates each skin's markers.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPageSkins : MonoBehaviour {
        public ShopItemSkin itemPrefab;
        public LayoutGroup   itemContainer;

        private List<ShopItemSkin> _shopItems;
        
        void Awake() {
            _shopItems = new List<ShopItemSkin>(Models.con.skinItems.Count);
            // Filtering happens before sorting, so the excluded skin never gets an instance.
            var items = Models.con.skinItems.Values.Where(e => e.type != "default").OrderByDescending(e => e.sort);
            foreach(Constants.SkinItem item in items) {
                var instance = itemContainer.AddInstance(itemPrefab);
                instance.Init(new SkinItemModel(item));
                _shopItems.Add(instance);
            }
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
            foreach (ShopItemSkin item in _shopItems) {
                item.UpdateState();
            }
        }

        /// <summary>
        /// With no current selection, the first skin that isn't ACTIVE is clicked, whether bought
        /// or not; when every shown skin is active, the first one is. The empty check keeps First
        /// from throwing.
        /// </summary>
        private void PreSelectOneItem() {
            if (_shopItems.Any(i => i.IsSelected()) || _shopItems.Count == 0) return;
            foreach (ShopItemSkin item in _shopItems) {
                if (item.IsBuyable()) {
                    item.OnClick();
                    return;
                }
            }
            _shopItems.First().OnClick();
        }
    }
}
