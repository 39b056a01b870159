namespace drataVio.scene.ui {
    using UnityEngine;

    /// <summary>
    /// A hint over a HUD part that points a new player to it; disabled when the HUD leaves the intro.
    /// </summary>
    public class IntroOverlay : MonoBehaviour {
        public void Disable() {
            gameObject.SetActive(false);
        }
    }
}
