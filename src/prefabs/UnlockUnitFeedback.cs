/*
 * Announces an unlocked unit with its type icon, uppercased title and skinned image, next to the
 * unit it maps to through battleUnit2defenseUnit. Both images use the user's current skin, and
 * enabling the object plays the victory sound.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {

public sealed class UnlockUnitFeedback : AbstractFeedback<UnlockUnitEvent> {

    public Image iconImage;
    public Image mirroredIcon;
    public Text titleText;
    public Image unitImage;
    public Image mirroredImage;

    private void OnEnable() {
        Sound.VICTORY.Play();
    }

    public override AbstractFeedback InitFromEvent(UnlockUnitEvent e) {
        SetData(Models.con.units[e.unitType]);

        return this;
    }

    private void SetData(Constants.Unit unit) {
        Sprite icon = unit.typeIcon;

        mirroredIcon.sprite = icon;
        iconImage.sprite = icon;
        titleText.text = unit.GetTitle().ToUpper();

        Constants.SkinItem skin = Models.con.skinItems[Models.user.currentSkin];
        unitImage.sprite = unit.GetSkinnedImage(skin);

        // The mirror needs two lookups: the unit's type is mapped first, and the mapped type is
        // then looked up in units.
        Constants.Unit mirror = Models.con.units[Models.con.battleUnit2defenseUnit[unit.type]];
        mirroredImage.sprite = mirror.GetSkinnedImage(skin);
    }

}
}
