using drataVio.core;
using static drataVio.models.Constants;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace prefabs.profile
{
    /// <summary>
    /// One cart row per slot; caches the shown item so refreshes only redraw on change.
    /// </summary>
    public class CartItemController : MonoBehaviour
    {

        public Image icon;
        public Text coinValue;
        public Image coinIcon;

        private AvatarPageController _pageController;
        private AvatarItem _item;

        public void Init(AvatarPageController pageController)
        {
            _pageController = pageController;
            // invalidate; an empty row stays hidden until it gets an item
            _item = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// returns true if there was a change in the component
        /// </summary>
        public bool SetItem(AvatarItem item)
        {
            if (item == null)
            {
                // Skips the hide call when already empty; Init hides a freshly created row.
                if (_item == null)
                {
                    return false;
                }
                _item = null;
                gameObject.SetActive(false);
                return true;
            }
            if (_item != null && _item.id == item.id)
            {
                return false;
            }
            _item = item;
            icon.sprite = ResourceHolder.avatarIconsNamed[item.id];
            var price = item.GetUserPrice();
            // Free items show no price; the row stays for removal.
            if (price > 0)
            {
                coinIcon.SetActive(true);
                coinValue.SetActive(true);
                coinValue.text = price.ToString("N0");
            }
            else
            {
                coinIcon.SetActive(false);
                coinValue.SetActive(false);
            }
            gameObject.SetActive(true);
            return true;
        }

        public void OnRemoveClick()
        {
            Sound.BUTTON.Play();
            // Does nothing useful while _item is null; the row is hidden in that state.
            _pageController.DeactivateItem(_item);
        }

    }
}
