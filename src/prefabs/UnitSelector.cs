/*
 * Colours a unit button's icon as selected or unselected. Disable keeps the colour but sets alpha
 * to 0.2, so it must follow Select or Unselect, which replace the whole colour.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;

namespace prefabs {
public class UnitSelector: MonoBehaviour {
    public Color iconInactiveColor;
    public Color iconActiveColor;

    public Image icon;

    public void Select() {
        icon.color = iconActiveColor;
    }

    public void Unselect() {
        icon.color = iconInactiveColor;
    }

    public void Disable() {
        Color clr = icon.color;
        clr.a = .2f;
        icon.color = clr;
    }
}
}
