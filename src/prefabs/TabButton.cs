/*
 * Displays a tab's active or inactive state and forwards clicks to a PageCollection tab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [RequireComponent(typeof(CanvasGroup))]
    public class TabButton : MonoBehaviour
    {
        public Image icon;
        public Image background;

        public Color activeColor;
        public Color inactiveColor;
        
        /// <summary>
        /// With no disabled sprite, state is shown by the background color instead of a sprite
        /// swap.
        /// </summary>
        private Sprite _enabled;
        private Sprite _disabled;

        public void SetData(Sprite enabled, Sprite disabled)
        {
            _enabled = enabled;
            _disabled = disabled;
        }

        public void SetActive(bool active)
        {
            // In both modes, the whole button is also faded through the CanvasGroup to 0.7 alpha
            // when inactive.
            if (_disabled == null)
            {
                icon.sprite = _enabled;
                background.color = active ? activeColor : inactiveColor;
                
            }
            else
            {
                icon.sprite = active ? _enabled : _disabled;
            }
            GetComponent<CanvasGroup>().alpha = active ? 1 : 0.7f;
        }

        /// <summary>
        /// Each call adds another listener and none are removed, so calling it twice makes one
        /// click trigger OnTabClick twice.
        /// </summary>
        public void RegisterTarget(PageCollection.Tab target)
        {
            gameObject.GetComponent<Button>().onClick.AddListener(() => { target.OnTabClick(); });
        }
    }
}
