/*
 * Shows one premium shop item whose price is replaced by an active marker once it is bought. Init
 * fills the labels and calls UpdateState, which toggles the two from the model's isActive flag.
 * IsBuyable and Buy both refuse an active item, and Buy refreshes after BuyPremiumItem runs.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemPremium : AShopItem {
    public Image   icon;
    public Text    itemName;
    public Text    price;
    public GameObject priceContainer;
    public Text txtActive;
    public Button  buyButton;
    
    private PremiumItemModel _item;
    
    public override bool IsBuyable() {
        return !_item.isActive;
    }

    public void Init(PremiumItemModel item) {
        _item              = item;
        icon.sprite        = item.icon;
        itemName.text      = item.name;
        price.text         = item.price.ToString();
        UpdateState();
    }

    public override Sprite GetIcon() {
        return _item.icon;
    }

    public override string GetDescription() {
        return _item.description;
    }

    public override void Buy() {
        // An already active item is ignored silently: no click sound is played and no request is
        // sent.
        if (_item.isActive) {
            return;
        }
        scene.audio.Sound.BUTTON.Play();
        new BuyPremiumItem(
            new ActionButton(buyButton), 
            _item.type
        ).Run(a =>
                  {
                      Refresh();
                  });
    }

    public void UpdateState() {
        bool isActive = _item.isActive;
        priceContainer.SetActive(!isActive);
        txtActive.SetActive(isActive);
    }
}
