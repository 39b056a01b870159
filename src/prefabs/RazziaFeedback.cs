/*
 * Reports a razzia on a transport. The transport for the ware type is flagged with a razzia
 * incident, and the loss text shows the ware and amount. Activating the object plays the feedback
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public class RazziaFeedback : AbstractFeedback<TransportRazziaEvent> {
    public Text text;

    private void OnEnable() {
        Sound.FEEDBACK.Play();
    }

    public override AbstractFeedback InitFromEvent(TransportRazziaEvent e) {
        SetData(e.wareType, e.amount);
        return this;
    }

    private void SetData(string wareType, int amount) {
        // Only the incident string differs from the patrol feedback; the rest follows the same
        // order of steps.
        Models.map.transports[wareType].SetPoliceIncident("razzia");
        text.text = Models.i18n.Get("feedback.message.razzia", new object[] {
            "loss", Models.i18n.Get("outpost.tradeWare." + wareType, new object[] {
                "num", amount
            }).Bold().Color("#C35F5F")
        });
        gameObject.SetActive(true);
    }
}

}
