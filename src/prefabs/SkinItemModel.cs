/*
 * Wraps one skin entry from the constants and derives its shop data. The description comes from a
 * translation key built from the type, the price from the coin field, and the state from the
 * user's skin map on every read.
 */
using System.Collections.Generic;
using drataVio.models;
using UnityEngine;

namespace prefabs
{
    public class SkinItemModel {

        private readonly Constants.SkinItem _itemData;
        
        public SkinItemModel(Constants.SkinItem conItem) {
            _itemData = conItem;
        }
        
        public string type {
            get { return _itemData.type; }
        }
        
        public Sprite image {
            get { return _itemData.image; }
        }
        
        public string description {
            get { return Models.i18n.Get("shop_items_skins_description_" + _itemData.type); }
        }
        
        public int price {
            get { return _itemData.coin; }
        }
        
        public Dictionary<string, double> effects {
            get { return _itemData.effects; }
        }

        /// <summary>
        /// The map's value marks the active skin: a present key with true gives ACTIVE, a present
        /// key with false gives BOUGHT, and a missing key leaves isActive false, giving NOT_BOUGHT.
        /// </summary>
        public SkinItemState state {
            get {
                bool isActive;
                bool isBought = Models.user.skinItems.TryGetValue(_itemData.type, out isActive);
                if(isActive) return SkinItemState.ACTIVE;
                if (isBought) return SkinItemState.BOUGHT;
                return SkinItemState.NOT_BOUGHT;
            }
        }
    }
}
