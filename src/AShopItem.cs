/*
 * Base for shop entries that show a highlight when chosen. Clicking plays the button sound and
 * hands the item to Shop.ShowDetails, which unselects the previous item, calls Select here and
 * fills the detail view from the getters. Subclasses supply buyability, purchase, icon and
 * description. Select and Unselect only recolour highlightImage and set the flag that Refresh
 * checks.
 */
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

public abstract class AShopItem : MonoBehaviour, IShopItem {
    public static readonly Color SELECTION_GREEN = new Color32(0, 170, 61, 255);
    public static readonly Color SELECTION_GOLD = new Color32(222, 136, 0, 255);
    public static readonly Color SELECTION_BLUE = new Color32(0, 173, 239, 255);
    public static readonly Color DEFAULT_COLOR = new Color32(255, 255, 255, 255);
    public static readonly Color DISABLED_COLOR = new Color32(154, 154, 154, 255);

    public Image highlightImage;

    protected Color _selectedColor = SELECTION_GREEN;
    protected Color _defaultColor = DEFAULT_COLOR;

    protected bool _selected;

    /// <summary>
    /// Always empty for these items, so the detail view shows no caption under the icon.
    /// </summary>
    public string GetIconLabel() {
        return string.Empty;
    }

    public virtual string GetButtonLabel() {
        return Models.i18n.Get("buy");
    }

    public virtual Color GetDetailButtonColor() {
        return SELECTION_GREEN;
    }

    public void Select() {
        _selected = true;
        highlightImage.color = _selectedColor;
    }

    public void Unselect() {
        _selected = false;
        highlightImage.color = _defaultColor;
    }

    public void OnClick() {
        scene.audio.Sound.BUTTON.Play();
        Shop.ShowDetails(this);
    }

    /// <summary>
    /// Re-shows details only for the selected item, so an open panel picks up changed data without
    /// switching to this item.
    /// </summary>
    public void Refresh() {
        if (_selected) {
            Shop.ShowDetails(this);
        }
    }

    public bool IsSelected() {
        return _selected;
    }

    public abstract bool IsBuyable();

    public abstract void Buy();

    public abstract Sprite GetIcon();

    public abstract string GetDescription();
}
