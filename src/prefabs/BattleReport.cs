using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using scene.audio;

namespace prefabs {
/// <summary>
/// Result of a battle seen from the player's side: both parties with their units left of those
/// sent, the loot and rank points. A new result (one just fought, or from the feedback queue)
/// sounds victory or defeat, and closing it moves the feedback queue on.
/// </summary>
public class BattleReport : FullscreenWindow {
    public Text resultText;
    public Text time;
    public Logo attackerLogo;
    public Text attackerName;
    public GameObject attackerUnits;
    public Logo defenderLogo;
    public Text defenderName;
    public GameObject defenderUnits;
    public RemainingUnit remainingUnitPrefab;
    public GameObject loot;
    public ResourceEntity money;
    public ResourceEntity cattle;
    public ResourceEntity gold;
    public ResourceEntity fur;
    public ResourceEntity wood;
    public Text rankPoints;

    private GOPool<RemainingUnit> _units;
    private bool _isNew;
    private Action _closeAction;

    public void Init(GetBattleInfo.Result battle, bool isNew) {
        _isNew = isNew;
        _closeAction = null;

        // The defender's side counts only when the player is the defender.
        IUserProfile defender = battle.defender as IUserProfile;
        bool won = (battle.winner == "attacker") != (defender != null && defender.IsMyUser());
        resultText.text = Models.i18n.Get(won ? "victory" : "defeat");
        time.text = Utilities.GetNaturalTime(battle.dtEnd.ToLocalTime());
        if(isNew) {
            (won ? Sound.VICTORY : Sound.DEFEAT).Play();
        }

        attackerLogo.SetData(battle.attacker, false);
        attackerName.text = battle.attacker.name;
        defenderLogo.SetData(battle.defender, false);
        defenderName.text = battle.defender.name;

        if(_units == null) {
            _units = GOPool.Create(remainingUnitPrefab);
        }
        _units.Mark();
        SetUnits(attackerUnits, battle.battle.attacker);
        SetUnits(defenderUnits, battle.battle.defender);
        _units.Trim();

        Ware wares = battle.battle.loot;
        loot.SetActive(wares != null);
        if(wares != null) {
            money.SetValue(wares.money);
            cattle.SetValue(wares.cattle);
            gold.SetValue(wares.gold);
            fur.SetValue(wares.fur);
            wood.SetValue(wares.wood);
        }
        rankPoints.text = battle.battle.rankPoints.ToString("N0");
    }

    /// <summary>
    /// Runs once, after the report has closed.
    /// </summary>
    public void SetCloseAction(Action action) {
        _closeAction = action;
    }

    private void SetUnits(GameObject container, GetBattleInfo.BattleTeam team) {
        foreach(KeyValuePair<string, int> unit in team.startUnits) {
            int remaining;
            team.endUnits.TryGetValue(unit.Key, out remaining);
            _units.AddTo(container).SetData(unit.Key, unit.Value, remaining);
        }
    }

    public override void OnCloseClick() {
        base.OnCloseClick();
        Action action = _closeAction;
        _closeAction = null;
        if(action != null) {
            action();
        }
        if(_isNew) {
            Feedback.Next();
        }
    }
}
}
