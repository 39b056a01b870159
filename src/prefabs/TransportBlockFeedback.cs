/*
 * Shows a transport-block notice using the outpost robbery text key, naming the NPC aggressor and
 * the outpost title of the ware type.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs {
public sealed class TransportBlockFeedback : AbstractFeedback<TransportBlockEvent> {

    public Text message;

    public override AbstractFeedback InitFromEvent(TransportBlockEvent e) {
        SetData(e);

        return this;
    }

    private void SetData(TransportBlockEvent e) {
        // Both inserted values are bolded and colored before they are substituted into the outer
        // message.
        message.text = Models.i18n.Get("outpostRobbery.feedback.text", new object[] {
            "aggressor", Models.i18n.Get("npc").Bold().Color("#FFED02"),
            "wareType", Models.i18n.Get("outpost.title." + e.wareType).Bold().Color("#01ADEF")
        });
    }

}
}
