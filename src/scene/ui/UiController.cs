/*
 * Gives static access to the head-up display, overlay and content controllers through the instance
 * stored in Awake, and shares default button colours.
 */
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
    public class UiController : MonoBehaviour
    {
        public static readonly Color NORMAL_COLOR = new Color32 (255, 255, 255, 255);
        public static readonly Color HIGHLIGHTED_COLOR = new Color32(135, 135, 135, 255);
        public static readonly Color PRESSED_COLOR = new Color32(47, 46, 44, 255);
        /// <summary>
        /// Built from the three colours above, which static initialization sets first because they
        /// are declared earlier.
        /// </summary>
        public static readonly ColorBlock DEFAULT_COLORS = Utilities.SimpleColorBlock(NORMAL_COLOR, HIGHLIGHTED_COLOR, PRESSED_COLOR);

        /// <summary>
        /// Each Awake overwrites it, so the last object to wake is used. The static getters fail
        /// with a null reference before any Awake has run.
        /// </summary>
        static UiController instance;

        public HeadUpDisplayController _headUpDisplay;
        public OverlayController _overlay;
        public ContentController _content;

        public static HeadUpDisplayController headUpDisplay
        {
            get { return instance._headUpDisplay; }
        }

        public static OverlayController overlay
        {
            get { return instance._overlay; }
        }

        public static ContentController content
        {
            get { return instance._content; }
        }

        void Awake()
        {
            instance = this;
        }
    }
}
