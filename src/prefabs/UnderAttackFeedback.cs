/*
 * Warns that the player is under attack and keeps the battle ID, so ShowBattle can later open that
 * battle and move on to the next feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;

namespace prefabs {
public sealed class UnderAttackFeedback : AbstractFeedback<BattleStartEvent> {

    public Text text;
    public Button next;

    private int _battleID;

    public override AbstractFeedback InitFromEvent(BattleStartEvent e) {
        SetData(e.battleStart.battleID);

        return this;
    }

    private void SetData(int battleID) {
        _battleID = battleID;
        text.text = Models.i18n.Get("attackWarning.text.warning", new object[] { "username", Models.user.name });
    }

    /// <summary>
    /// Opens the stored battle and then calls Feedback.Next, so _battleID must have been set by
    /// InitFromEvent first.
    /// </summary>
    public void ShowBattle() {
        scene.Controllers.battle.ShowBattlePlay(_battleID);
        Feedback.Next();
    }
}
}
