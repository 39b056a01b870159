/*
 * Congratulates the player on a rank-up. The new rank selects the rank sprite and the localized
 * rank name, and the user's name fills the message. SetData ends by activating the object, which
 * plays the feedback sound.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {

public sealed class RankUpFeedback : AbstractFeedback<RankUpEvent> {

    public Image rankIcon;
    public Text header;
    public Text text;

    private void OnEnable() {
        Sound.FEEDBACK.Play();
    }

    public override AbstractFeedback InitFromEvent(RankUpEvent e) {
        SetData(e.newRank);

        return this;
    }

    private void SetData(int newRank) {
        rankIcon.sprite = Models.con.GetRankSprite(newRank);
        // The rank name key is rank_ plus the number, so rank 5 gives rank_5.
        header.text = Models.i18n.Get("rankUp.header", new object[] { "rank", Models.i18n.Get("rank_" + newRank) });
        text.text = Models.i18n.Get("rankUp.message", new object[] { "name", Models.user.name });
        gameObject.SetActive(true);
    }
}

}
