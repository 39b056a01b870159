/*
 * Victory-sound feedback for an unlocked challenge. It reads nothing from the event and only plays
 * the sound when enabled.
 */
using UnityEngine;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {

public sealed class UnlockChallengeFeedback : AbstractFeedback<UnlockChallengeEvent> {
    private void OnEnable() {
        Sound.VICTORY.Play();
    }

    public override AbstractFeedback InitFromEvent(UnlockChallengeEvent e) {
        return this;
    }

}
}
