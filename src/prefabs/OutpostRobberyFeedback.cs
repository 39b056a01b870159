/*
 * Fills a single text with the localized robbery notice, naming the NPC aggressor and the outpost
 * title for the event's ware type.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs {
public sealed class OutpostRobberyFeedback : AbstractFeedback<OutpostRobberyEvent> {

    public Text message;

    public override AbstractFeedback InitFromEvent(OutpostRobberyEvent e) {
        SetData(e);

        return this;
    }

    private void SetData(OutpostRobberyEvent e) {
        // The title key is outpost.title.<wareType>. No amount is shown here.
        message.text = Models.i18n.Get("outpostRobbery.feedback.text", new object[] {
            "aggressor", Models.i18n.Get("npc").Bold().Color("#FFED02"),
            "wareType", Models.i18n.Get("outpost.title." + e.wareType).Bold().Color("#01ADEF")
        });
    }

}
}
