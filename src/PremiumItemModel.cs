/*
 * Read-only view over a PremiumItem, shaped like the duration model but without a duration. Name
 * and description use the premium key prefix plus the type, and isActive checks whether the user's
 * premium items contain that type.
 */
using drataVio;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

public class PremiumItemModel {
    readonly PremiumItem _itemData;

    public PremiumItemModel(PremiumItem conItem) {
        _itemData = conItem;
    }

    public string type {
        get { return _itemData.type; }
    }

    public Sprite icon {
        get { return _itemData.icon; }
    }

    public string name {
        get { return Models.i18n.Get("shop_items_premium_title_" + _itemData.type); }
    }

    public string description {
        get { return Models.i18n.Get("shop_items_premium_description_" + _itemData.type); }
    }

    public int price {
        get { return _itemData.coin; }
    }

    public bool isActive {
        get { return Models.user.premiumItems.ContainsKey(_itemData.type); }
    }
}
