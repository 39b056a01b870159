/*
 * Reports a patrol on a transport. SetData flags the matching transport with a patrol incident,
 * shows the lost ware and amount, and then activates the object, whose OnEnable plays the feedback
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public sealed class PatrolFeedback : AbstractFeedback<TransportPatrolEvent> {
    public Text text;

    private void OnEnable() {
        Sound.FEEDBACK.Play();
    }

    public override AbstractFeedback InitFromEvent(TransportPatrolEvent e) {
        SetData(e.wareType, e.amount);
        return this;
    }

    private void SetData(string wareType, int amount) {
        // The transport is flagged before the text is built. The transports lookup uses the same
        // ware type string as the loss text.
        Models.map.transports[wareType].SetPoliceIncident("patrol");
        text.text = Models.i18n.Get("feedback.message.patrol", new object[] {
            "loss", Models.i18n.Get("outpost.tradeWare." + wareType, new object[] {
                "num", amount
            }).Bold().Color("#C35F5F")
        });
        gameObject.SetActive(true);
    }
}
}
