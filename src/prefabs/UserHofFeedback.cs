/*
 * Shows a hall-of-fame result. The event supplies a localization key used as the message, the coin
 * amount, and a place that picks one of four badges. Enabling the object plays the victory sound.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public class UserHofFeedback : AbstractFeedback<UserHofEvent> {

    public Text message;
    public Text amount;

    public GameObject first;
    public GameObject second;
    public GameObject third;
    public GameObject topten;

    private void OnEnable() {
        Sound.VICTORY.Play();
    }

    public override AbstractFeedback InitFromEvent(UserHofEvent e) {
        SetData(e.place, e.coins, e.messageID);
        return this;
    }

    public void SetData(int place, int coins, string msg) {
        // The message receives the raw coin count, while the amount text uses N0 group separators.
        message.text = Models.i18n.Get(msg, new object[] {"coins", coins});
        amount.text = coins.ToString("N0");

        // Places 1, 2 and 3 each get their own badge; every other value shows the top-ten badge.
        if (place == 1) {
            first.SetActive(true);
        } else if (place == 2) {
            second.SetActive(true);
        } else if (place == 3) {
            third.SetActive(true);
        } else {
            topten.SetActive(true);
        }
    }
}
}
