/*
 * Shows a user's avatar inside a button and can link it to the user's profile. Awake checks for
 * the button, scales the avatar to this rect and sets the default colors. SetData refills the
 * avatar and rewires the button on each call.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.ui;


namespace prefabs {
    // is a button which displays the logo of a user profile
    public class UserLogo : MonoBehaviour
    {
        public AvatarLogo avatarLogo;

        public Button button;
        private bool _profileLink = true;

        void Awake() {
            if (!button) {
                throw new InvalidOperationException("no button for UserLogo = " + gameObject.GetPath());
            }
            Logo.ScaleToParent(transform, avatarLogo.transform);
            button.colors = UiController.DEFAULT_COLORS;
        }

        public void SetData(IUserProfile profile, bool profileLink = true) {
            _profileLink = profileLink;
            avatarLogo.SetData(profile.image);

            // Listeners are cleared on every call, so a reused logo never opens a previous user's
            // profile. Without a link, the button is disabled and shows no transition.
            button.onClick.RemoveAllListeners();
            if (_profileLink)
            {
                button.onClick.AddListener(() =>
                {
                    Sound.WINDOW_OPEN.Play();
                    UserHelpers.DisplayProfile(profile);
                });

                button.interactable = true;
                button.transition = Selectable.Transition.ColorTint;
                button.targetGraphic = avatarLogo.frame;
            } else {
                button.interactable = false;
                button.transition = Selectable.Transition.None;
            }
        }
    }
}
