/*
 * Shows a profile's logo inside a button and, where allowed, links it to the profile view. SetData
 * stores the link flag and lets the profile call back the matching Visit overload. That overload
 * reuses or creates a child of the right logo type, scales it to this rect and rewires the button.
 * GetImage activates only the child of the requested type, so switching profile kinds hides the
 * other logos. Only user and group logos become clickable; NPC and admin logos leave the button
 * reset.
 */
using System;
using drataVio.core;

using UnityEngine;
using UnityEngine.UI;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.ui;


namespace prefabs {
    // is a button which displays the logo of a profile
    public class Logo : MonoBehaviour, IProfileView
    {
        // ReSharper disable once InconsistentNaming
        public AvatarLogo avatarLogoPrefab;
        public SimpleLogo simpleLogoPrefab;
        public NpcLogo npcLogoPrefab;
        public AdminLogo adminLogoPrefab;

        public Button button;
        /// <summary>
        /// Read by the Visit methods during the Accept call, so it must be set before Accept.
        /// </summary>
        private bool _profileLink = true;

        public void SetData(IProfile profile, bool profileLink = true)
        {
            _profileLink = profileLink;
            profile.Accept(this);
        }

        /// <summary>
        /// A new child is created only when none of type AvatarLogo exists; otherwise the existing
        /// one is reused and refilled.
        /// </summary>
        public void Visit(IUserProfile profile)
        {
            var image = GetImage<AvatarLogo>();
            if (image == null)
            {
                image = gameObject.AddInstance(avatarLogoPrefab);
                ScaleToParent(transform, image.transform);
            }
            image.SetData(profile.image);

            // The reset comes first, so listeners from a previous profile never remain. The link
            // then re-enables the button with a color tint on the avatar frame.
            ResetButton();
            if (_profileLink)
            {
                button.onClick.AddListener(() =>
                {
                    Sound.WINDOW_OPEN.Play();
                    UserHelpers.DisplayProfile(profile);
                });
                
                button.interactable = true;
                button.transition = Selectable.Transition.ColorTint;
                button.targetGraphic = image.frame;
            }
        }

        public void Visit(IGroupProfile profile)
        {
            var image = GetImage<SimpleLogo>();
            if (image == null)
            {
                image = gameObject.AddInstance(simpleLogoPrefab);
                ScaleToParent(transform, image.transform);
            }
            image.SetData(profile.image);

            ResetButton();
            if (_profileLink)
            {
                button.onClick.AddListener(() =>
                {
                    Sound.WINDOW_OPEN.Play();
                    GroupHelpers.DisplayProfile(profile);
                });
                
                button.interactable = true;
                button.transition = Selectable.Transition.ColorTint;
                button.targetGraphic = image.backgroundImage;
            }
        }

        public void Visit(INpcProfile profile)
        {
            var image = GetImage<NpcLogo>();
            if (image == null)
            {
                image = gameObject.AddInstance(npcLogoPrefab);
                ScaleToParent(transform, image.transform);
            }
            image.SetData(profile);
            
            ResetButton();
        }

        /// <summary>
        /// Only the child is found or created; no profile data is passed to it.
        /// </summary>
        public void Visit(IAdminProfile profile)
        {
            var image = GetImage<AdminLogo>();
            if (image == null) {
                image = gameObject.AddInstance(adminLogoPrefab);
                ScaleToParent(transform, image.transform);
            }

            ResetButton();
        }

        /// <summary>
        /// A missing button throws at once. An existing first child is scaled to this rect, as
        /// created children are.
        /// </summary>
        void Awake()
        {
            if (!button) {
                throw new InvalidOperationException("no button for Logo = " + gameObject.GetPath());
            }
            if (transform.childCount >= 1) {
                ScaleToParent(transform, transform.GetChild(0));
            }
            button.colors = UiController.DEFAULT_COLORS;
        }

        /// <summary>
        /// Returns the single child carrying T, activating it and deactivating all other children.
        /// It returns null when there is none and throws when two children carry T.
        /// </summary>
        private T GetImage<T>() where T : MonoBehaviour
        {
            T result = null;
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var comp = child.GetComponent<T>();
                if (comp)
                {
                    // assert only one
                    if (result)
                    {
                        throw new InvalidOperationException("more than one "+typeof(T)+" found (image = " + result.GetPath() + ", comp = " + comp.GetPath());
                    }
                    result = comp;
                }
                // set children active
                child.SetActive(comp);
            }
            return result;
        }

        private void ResetButton()
        {
            button.onClick.RemoveAllListeners();
            // disable button
            button.interactable = false;
            // no transition
            button.transition = Selectable.Transition.None;
        }

        /// <summary>
        /// Both transforms must be RectTransforms. The child is scaled so its rect covers the
        /// parent's; for example, a 100x50 parent and a 200x200 child give a scale of 0.5 by 0.25.
        /// </summary>
        public static void ScaleToParent(Transform parentTx, Transform childTx)
        {
            var parentRect = (parentTx as RectTransform);
            var childRect = (childTx as RectTransform);
            // ReSharper disable once PossibleNullReferenceException
            childTx.localScale = new Vector3(
                parentRect.rect.width / childRect.rect.width, 
                parentRect.rect.height / childRect.rect.height, 1);
        }
    }
}
