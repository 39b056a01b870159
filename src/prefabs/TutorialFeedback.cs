/*
 * Shows a tutorial step's text with either the male or the female speaker image. The feedback
 * sound plays on enable unless the step turns it off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.tutorial;
using scene.audio;

namespace prefabs {
public sealed class TutorialFeedback : AbstractFeedback {

    public Text text;
    public Image guy;
    public Image girl;

    private ATutorialStep _step;

    private void OnEnable() {
        if(!_step.noSound) {
           Sound.FEEDBACK.Play();
        }
    }

    public void SetData(ATutorialStep step) {
        // _step is stored before activation because OnEnable reads it. Enabling the object without
        // a prior SetData would find it null.
        _step = step;
        text.text = _step.text;
        gameObject.SetActive(true);
        guy.SetActive(!step.useFemaleSpeaker);
        girl.SetActive(step.useFemaleSpeaker);
    }

}
}
