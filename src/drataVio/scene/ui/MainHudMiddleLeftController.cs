/*
 * Button handlers for the middle-left HUD column. Each plays the click sound, then opens the
 * barracks window or a fullscreen page for group, quests or training.
 */
namespace drataVio.scene.ui {

    using UnityEngine;
    using UnityEngine.UI;

    using drataVio.core;
    using drataVio.scene.ui;
    using drataVio.models;
    using drataVio.models.types;

    using global::scene.ui;
    using prefabs;

    public class MainHudMiddleLeftController : MonoBehaviour {
        public void OnUnitsClick() { 
            global::scene.audio.Sound.BUTTON.Play();
            Window.Show("barracks");
        }

        public void OnDefenseClick() {
            global::scene.audio.Sound.BUTTON.Play();
            // Defense does not open a page. It goes through the head-up display, which pans the
            // view to the town's battle defense state.
            UiController.headUpDisplay.ShowDefense();
        }

        public void OnGroupClick() {
            global::scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show("group");
        }

        public void OnQuestsClick() {
            global::scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show("quests");
        }

        public void OnTrainingClick() {
            global::scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show("training");
        }
    }
}
