/*
 * Builds the message shown when an outpost was robbed. The ware and amount are localized first,
 * and that text is inserted with an NPC aggressor label into the outer message.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs {
public sealed class OutpostRobbedFeedback : AbstractFeedback<OutpostRobbedEvent> {

    public Text message;

    public override AbstractFeedback InitFromEvent(OutpostRobbedEvent e) {
        SetData(e);

        return this;
    }

    private void SetData(OutpostRobbedEvent e) {
        // For example, ware type W with amount 4 first resolves outpost.tradeWare.W with num "4",
        // and the outer key is resolved after that.
        message.text = Models.i18n.Get("outpostRobbed.feedback.text", new object[] {
            "aggressor", Models.i18n.Get("npc").Bold().Color("#FFED02"),
            "wareType", Models.i18n.Get("outpost.tradeWare." + e.wareType, new object[] {
                "num", e.amount.ToString().Bold().Color("#00AA3D")
            }).Bold().Color("#01ADEF")
        });
    }

}
}
