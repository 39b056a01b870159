/*
 * Announces a new daily quest. The quest's constants entry supplies the icon and title, and the
 * time left until the quest ends is shown as a formatted timer. Enabling the object plays the
 * new-message sound.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public sealed class QuestDailyFeedback : AbstractFeedback<QuestDailyEvent> {

    public Image icon;
    public Text iconTimerText;
    public Text header;
    public Text description;
    public Text rewardText;
    public Text rewardSpacer;
    public Image rewardIcon;

    private void OnEnable() {
        Sound.NEW_MESSAGE.Play();
    }

    public override AbstractFeedback InitFromEvent(QuestDailyEvent e) {
        SetData(e.quest);

        return this;
    }

    private void SetData(User.UserQuest quest) {
        Constants.Quest questCon = quest.GetCon();

        icon.sprite = questCon.GetIcon();
        header.text = Models.i18n.Get("newQuest_name", new object[] { "name", questCon.GetTitle() });

        // The remaining seconds are the quest end minus server time, so a quest already past its
        // end gives a negative value. dtEnd must hold a value when this runs.
        iconTimerText.text = Utilities.FormatTime((quest.dtEnd.Value - App.ServerNow).TotalSeconds);
    }
}
}
