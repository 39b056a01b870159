/*
 * Shows the player's result at the end of a happening. InitFromEvent passes the event's type,
 * place, coins and score to SetData. SetData builds a two-line localized message, fills the coin
 * counter, turns on one place badge and activates the object. Activation runs OnEnable, so the
 * feedback sound plays when the panel appears.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public sealed class HappeningWinFeedback : AbstractFeedback<HappeningWinEvent> {

    public Text message;
    public Text amount;

    public GameObject first;
    public GameObject second;
    public GameObject third;
    public GameObject topten;

    private void OnEnable() {
        Sound.FEEDBACK.Play();
    }

    public override AbstractFeedback InitFromEvent(HappeningWinEvent e) {
        SetData(e.type, e.pos, e.coins, e.score);

        return this;
    }

    private void SetData(string type, int place, int coins, int score) {
        // The first line joins the generic end label with the happening's title, looked up under
        // happening.<type>.title, and bolds both.
        message.text = (Models.i18n.Get(@"happening.end") + " " + Models.i18n.Get(@"happening." + type + ".title")).Bold() + "\n";
        message.text += Models.i18n.Get(@"happening.winner.player", new object[] {
            "coins", coins.ToString("N0").Bold().Color("#DE8800"),
            "score", score.ToString("N0").Color("#01ADEF"),
            "place", place.ToString("N0").Bold().Color("#CC2123")
        }) + "\n";

        // N0 formats with the current culture's group separators, so a value of 12345 shows as
        // 12,345 under an English culture.
        amount.text = coins.ToString("N0");

        // Places 1 to 3 get their own badge. Any other place, including 0 or values above ten,
        // gets the top-ten badge.
        if (place == 1) {
            first.SetActive(true);
        } else if (place == 2) {
            second.SetActive(true);
        } else if (place == 3) {
            third.SetActive(true);
        } else {
            topten.SetActive(true);
        }

        gameObject.SetActive(true);
    }
}
}
