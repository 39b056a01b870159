/*
 * One tile in the avatar item grid. Init binds the tile to an item and its icon, Show and Hide
 * toggle visibility and the bought and active styling, and a click passes the item to the page
 * controller's SelectItem, which toggles it in the active set.
 */
using drataVio.core;
using static drataVio.models.Constants;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace prefabs.profile
{
    public class AvatarItemController : MonoBehaviour
    {
        private static readonly Color boughtColor = new Color32(0x01, 0xAD, 0xEF, 0xFF);
        private static readonly Color defaultColor = new Color32(0x00, 0x00, 0x00, 0xFF);

        public Sprite boughtSprite;
        public Sprite buyableSprite;

        public Image bg;
        public Image icon;
        public Image border;
        public Image activeIcon;

        private AvatarPageController _pageController;
        private AvatarItem _item;
        /// <summary>
        /// _bought and _active cache the last styling so Show only rewrites the border color and
        /// active icon when they change. Both start false, so a first Show(false, false) leaves
        /// those elements as the prefab set them.
        /// </summary>
        private bool _bought;
        private bool _active;

        public void Init(AvatarPageController pageController, AvatarItem item)
        {
            _pageController = pageController;
            _item = item;
            icon.sprite = ResourceHolder.avatarIconsNamed[item.id];
        }

        public void Hide()
        {
            // Checking activeSelf first lets repeated hides skip the SetActive call.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        public void Show(bool bought, bool active)
        {
            if (bought != _bought)
            {
                _bought = bought;
                border.color = _bought ? boughtColor : defaultColor;
            }
            if (active != _active)
            {
                _active = active;
                activeIcon.SetActive(_active);
            }
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            // The background sprite is reassigned on every call, unlike the cached border and
            // active icon.
            bg.sprite = bought ? boughtSprite : buyableSprite;
        }

        public AvatarItem item
        {
            get { return _item; }
        }

        public void OnClick()
        {
            Sound.BUTTON.Play();
            _pageController.SelectItem(_item);
        }
    }
}
