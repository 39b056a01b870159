using UnityEngine;
using UnityEngine.UI;

using drataVio.models.profiles;
using scene.audio;
using scene.ui;

namespace prefabs {
/// <summary>
/// Variant of Logo for groups only, with a fixed SimpleLogo child; a link opens the group profile.
/// </summary>
public class GroupLogo : MonoBehaviour {
    public SimpleLogo simpleLogo;
    public Button button;

    void Awake() {
        Logo.ScaleToParent(transform, simpleLogo.transform);
        button.colors = UiController.DEFAULT_COLORS;
    }

    public void SetData(IGroupProfile group, bool profileLink = true) {
        simpleLogo.SetData(group.image);

        // Cleared first so a reused logo never keeps the previous group's click handler.
        button.onClick.RemoveAllListeners();
        button.interactable = profileLink;
        button.transition = profileLink ? Selectable.Transition.ColorTint : Selectable.Transition.None;
        if(profileLink) {
            button.onClick.AddListener(() => {
                Sound.WINDOW_OPEN.Play();
                group.DisplayProfile();
            });
            button.targetGraphic = simpleLogo.backgroundImage;
        }
    }
}
}
