/*
 * Shows one skin in the shop and buys or activates it. Init sets the image, fills the three effect
 * rows once from the item's effects, then calls UpdateState. On every call, UpdateState reads the
 * model's state, shows exactly one of the active, activate and buy markers, and picks which image
 * the selection highlight colours. Buy, the button label and the detail button colour all branch
 * on that same state: a bought skin is activated, a skin not yet bought is bought, and an active
 * one does nothing.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopItemSkin : AShopItem {
        public Image image;
        public Image activate;
        public RectTransform active;
        public Image buy;
        
        public Text buyCaption;
        public Image powerImage;
        public Image healthImage;
        public Image medEvacImage;
        
        public Text powerValue;
        public Text healthValue;
        public Text medEvacValue;

        /// <summary>
        /// These are the value text colours: the lighter one for an effect the skin grants, the
        /// darker one for an effect it lacks.
        /// </summary>
        private static readonly Color _active = new Color32(235, 235, 235, 255);
        private static readonly Color _inactive = new Color32(157, 157, 157, 255);
        
        public  Material         greyscaler;
        
        public Button     buyButton;

        private SkinItemModel _item;

        public override bool IsBuyable() {
            return !(_item.state == SkinItemState.ACTIVE);
        }

        public void Init(SkinItemModel item) {
            _item = item;
            image.sprite = item.image;
            PrepareEffects(item.effects);
            UpdateState();
        }

        /// <summary>
        /// A missing key leaves its value at 0 through TryGetValue, so that row shows "--" in the
        /// darker colour and its icon gets the greyscale material; only values above zero count as
        /// granted. Values are stored in whole percent: 25 becomes 0.25, which P0 formats as a
        /// whole percentage such as 25%, shown with a leading plus.
        /// </summary>
        public void PrepareEffects(Dictionary<String, double> effects) {
            double power;
            effects.TryGetValue("power.all", out power);
            powerImage.material = power > 0 ? null : greyscaler;
            powerValue.text = power > 0 ? '+' + (power * 0.01).ToString("P0") : "--";
            powerValue.color = power > 0 ?  _active : _inactive;

            double health;
            effects.TryGetValue("health.all", out health);
            healthImage.material = health > 0 ? null : greyscaler;
            healthValue.text = health > 0 ? '+' + (health * 0.01).ToString("P0") : "--";
            healthValue.color = health > 0 ? _active : _inactive;

            double medEvac;
            effects.TryGetValue("medEvac", out medEvac);
            medEvacImage.material = medEvac > 0 ? null : greyscaler;
            medEvacValue.text = medEvac > 0 ? '+' + (medEvac * 0.01).ToString("P0") : "--";
            medEvacValue.color = medEvac > 0 ? _active : _inactive;
        }
        public void UpdateState() {
            SkinItemState state = _item.state;
            active.SetActive(state == SkinItemState.ACTIVE);
            activate.SetActive(state == SkinItemState.BOUGHT);
            buy.SetActive(state == SkinItemState.NOT_BOUGHT);
            buyCaption.text = _item.price.ToString("N0");
            // A bought skin highlights the activate image, with blue as its resting colour; every
            // other state, including ACTIVE, highlights the buy image with the default colour.
            if (state == SkinItemState.BOUGHT) {
                highlightImage = activate;
                _selectedColor = SELECTION_GREEN;
                _defaultColor = SELECTION_BLUE;
            }
            else {
                highlightImage = buy;
                _selectedColor = SELECTION_GREEN;
                _defaultColor = DEFAULT_COLOR;
            }
            // The colour is reapplied here because the highlight image may have just been switched
            // while the item stays selected.
            highlightImage.color = _selected ? _selectedColor : _defaultColor;
        }
        
        public override Sprite GetIcon() {
            return _item.image;
        }

        public override string GetDescription() {
            return _item.description;
        }

        public override string GetButtonLabel() {
            return _item.state == SkinItemState.BOUGHT ? Models.i18n.Get("shop.skin.activate") : Models.i18n.Get("buy");
        }

        public override Color GetDetailButtonColor() {
            return _item.state == SkinItemState.BOUGHT ? SELECTION_BLUE : SELECTION_GREEN;
        }

        public override void Buy() {
            SkinItemState state = _item.state;
            if (state == SkinItemState.ACTIVE) {
                return;
            }
            scene.audio.Sound.BUTTON.Play();
            if (state == SkinItemState.BOUGHT) {
                new ActivateSkinItem(new ActionButton(buyButton), _item.type)
                    .Run(a =>
                    {
                        Refresh();
                    });
            }
            else {
                new BuySkinItem(new ActionButton(buyButton), _item.type)
                    .Run(a =>
                    {
                        Refresh();
                    });
            }
        }
    }
}
