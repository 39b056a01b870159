/*
 * Fills the shop detail panel from an IShopItem and keeps that item so the buy button can act on
 * it later; Shop calls Show and Hide.
 */
using drataVio;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models.types;

public class ItemDetailView : MonoBehaviour {

    public Image iconImage;
    public Text iconText;

    public Text description;

    public Button button;
    public Text buttonText;

    private IShopItem _item;

    public void Show(IShopItem item) {
        _item = item;

        description.text = _item.GetDescription();

        // The icon caption is only refreshed when there is an icon; with none, the image object is
        // hidden and the caption keeps its previous text.
        var icon = _item.GetIcon();
        if (icon != null) {
            iconImage.gameObject.SetActive(true);
            iconImage.sprite = icon;

            iconText.text = _item.GetIconLabel();
        }
        else {
            iconImage.gameObject.SetActive(false);
        }

        buttonText.text = _item.GetButtonLabel();

        // Items that are not buyable still show their description, but without a buy button.
        button.gameObject.SetActive(_item.IsBuyable());
        button.image.color = _item.GetDetailButtonColor();

        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnBuyClick() {
        scene.audio.Sound.BUTTON.Play();
        _item.Buy();
    }
}
