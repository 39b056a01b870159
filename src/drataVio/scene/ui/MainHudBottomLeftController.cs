/*
 * Button handlers for the bottom-left HUD strip. Each plays the button click sound first, then
 * opens either the build overlay or a window named by the tag the button passes in.
 */
namespace drataVio.scene.ui {

    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core;
    using drataVio.scene.ui;
    using drataVio.models;
    using drataVio.models.types;

    using global::scene.ui;

    public class MainHudBottomLeftController : MonoBehaviour {
        public void OnShowBuildMenuClick() {
            global::scene.audio.Sound.BUTTON.Play();
            UiController.overlay.build.SetActive(true);
        }

        public void OnShowWindowClick(string windowTag) {
            global::scene.audio.Sound.BUTTON.Play();
            prefabs.Window.Show(windowTag);
        }
    }
}
