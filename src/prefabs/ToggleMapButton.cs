/*
 * Plays the button sound, hides this button, shows its paired button and toggles the map, so two
 * paired buttons take turns.
 */
using drataVio.core;
using scene.audio;
using UnityEngine;

namespace prefabs
{
    public class ToggleMapButton : MonoBehaviour
    {
        public ToggleMapButton buttonAfterToggle;

        public void OnClick()
        {
            Sound.BUTTON.Play();

            gameObject.SetActive(false);

            buttonAfterToggle.SetActive(true);

            scene.GameController.instance.ToggleMap();
        }
    }
}
