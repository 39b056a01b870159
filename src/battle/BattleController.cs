/*
 * Opens a battle for playback and reports whether any battle mode is running. ShowBattlePlay
 * fetches the battle info, and only when the request's callback delivers the result does it fade
 * to a play state picked by the battle's kind. IsActive is true as soon as any of the six mode
 * controllers reports active.
 */
using System;
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.town;
using scene;
using scene.transitions;

namespace battle {
  public sealed class BattleController : MonoBehaviour {
    public TownBattleController townBattle;
    public NpcBattleController npcBattle;
    public ChallengeBattleController challengeBattle;
    public GroupWarBattleController groupWarBattle;
    public TransportBattleController transportBattle;
    public OutpostBattleController outpostBattle;

    public void ShowBattlePlay(int battleID) {
      // The transition happens inside the result callback, so nothing changes on screen until the
      // battle info has arrived.
      new GetBattleInfo(battleID).Run(result => {
        Transitions.FadeTo(GetBattlePlay(result));
      });
    }

    /// <summary>
    /// Checks run in this order and the first match picks the state, so a result that answers true
    /// to several checks gets the earliest one. A result that matches none throws.
    /// </summary>
    public IViewState GetBattlePlay(GetBattleInfo.Result result) {
      if (result.IsChallenge()) {
        return new ChallengeTownController.BattlePlayState(result);
      }
      if (result.IsGroupWar()) {
        return new GroupWarTownController.BattlePlayState(result);
      }
      if (result.IsRevenge() || result.IsDuel()) {
        return new TownController.BattlePlayState(result);
      }
      if (result.IsTown()) {
        return new NpcTownController.BattlePlayState(result);
      }
      if (result.IsTransport()) {
        return new TransportTownController.BattlePlayState(result);
      }
      if (result.IsOutpost()) {
        return new OutpostTownController.BattlePlayState(result);
      }
      if (result.IsHalloweenBoss()) {
        return new HalloweenTownController.BattlePlayState(result);
      }
      throw new InvalidOperationException("unkown battle play location for sectorID = " + result.sectorID);
    }

    public bool IsActive() {
      return townBattle.IsActive() || npcBattle.IsActive() || challengeBattle.IsActive() || groupWarBattle.IsActive() || transportBattle.IsActive() || outpostBattle.IsActive();
    }
  }
}
