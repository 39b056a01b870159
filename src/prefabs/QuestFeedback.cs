/*
 * Shows a new quest's icon and title, taken from its constants entry, and plays the new-message
 * sound when enabled. No timer or reward fields are set.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public sealed class QuestFeedback : AbstractFeedback<QuestEvent> {

    public Image icon;
    public Text header;
    public Text description;
    public Text rewardText;
    public Text rewardSpacer;
    public Image rewardIcon;

    private void OnEnable() {
        Sound.NEW_MESSAGE.Play();
    }

    public override AbstractFeedback InitFromEvent(QuestEvent e) {
        SetData(e.quest);

        return this;
    }

    private void SetData(User.UserQuest quest) {
        Constants.Quest questCon = quest.GetCon();

        icon.sprite = questCon.GetIcon();
        header.text = questCon.GetTitle();
    }
}
}
