/*
 * Read-only view over a DurationItem. Price, icon, duration and type come straight from the data,
 * while name and description are localized by appending the type to a fixed key prefix.
 */
using drataVio;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;

public class DurationItemModel {
    readonly DurationItem _itemData;

    public DurationItemModel(DurationItem conItem) {
        _itemData = conItem;
    }

    public string type {
        get { return _itemData.type; }
    }

    public Sprite icon {
        get { return _itemData.icon; }
    }

    public string name {
        get { return Models.i18n.Get("shop_items_duration_title_" + _itemData.type); }
    }

    public string description {
        get { return Models.i18n.Get("shop_items_duration_description_" + _itemData.type); }
    }

    public int price {
        get { return _itemData.coin; }
    }

    public int duration {
        get { return _itemData.duration; }
    }

    /// <summary>
    /// Active whenever the user's duration items hold an entry under this type, whatever that entry
    /// contains.
    /// </summary>
    public bool isActive {
        get { return Models.user.durationItems.ContainsKey(_itemData.type); }
    }
}
