namespace drataVio.scene.ui {
    using UnityEngine;
    using UnityEngine.UI;
    
    using drataVio.core;

    /// <summary>
    /// A class containing common functionality for animating resource changes on the HUD.
    /// </summary>
    public abstract class AResourceAnimator : MonoBehaviour {
        /// <summary>
        /// Green for gains and red for losses.
        /// </summary>
        private static readonly Color _resourceColorGain = new Color32(93, 255, 45, 255);
        private static readonly Color _resourceColorLoss = new Color32(255, 0, 0, 255);

        /// <summary>
        /// Restarts the flyer's animation by turning it off and on. A zero value shows nothing.
        /// </summary>
        protected void AnimateResourceFlyer(ResourceFlyer flyer, int value) {
            // basic pre-conditions
            if (value == 0) {
                return;
            }

            // deactivate flyer and setup its text
            flyer.SetActive(false);
            Text flyerText = flyer.flyerText;
            // Passing true gives a gain its "+" sign, so the flyer shows a gain or a loss. For
            // example, -1500 reads "-1.50" followed by the thousand suffix.
            flyerText.text = value.ShortNum(true);
            flyerText.color = value > 0 ? _resourceColorGain : _resourceColorLoss;

            // resurrect it so as to have him animate
            flyer.SetActive(true);
        }
    }
}
