/*
 * Shows the town battle's start, play or defense view and points the town camera at fixed battle
 * poses. Each Show method hides all three views first, so one view is shown at a time. It then
 * enables the requested view and returns it, so the caller can pass it data. IsActive reports
 * whether any of the three is showing, and Clear removes the battle's units.
 */
using battle.defense;
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.models.profiles;
using drataVio.town;
using UnityEngine;

namespace battle {

  public class TownBattleController : ABattleController {
    public BattlePlayController battlePlay;
    public BattleStartController battleStart;
    public BattleDefenseController battleDefense;

    public BattlePlayController ShowPlay() {
      HideViews();
      battlePlay.gameObject.SetActive(true);
      return battlePlay;
    }

    public BattleStartController ShowStart() {
      HideViews();
      battleStart.gameObject.SetActive(true);
      return battleStart;
    }

    public BattleDefenseController ShowDefense() {
      HideViews();
      battleDefense.gameObject.SetActive(true);
      return battleDefense;
    }

    public void HideViews() {
      battlePlay.SetActive(false);
      battleStart.SetActive(false);
      battleDefense.SetActive(false);
    }

    public void Clear() {
      RemoveAllUnits();
    }

    public override bool IsActive() {
      return battlePlay.gameObject.activeSelf ||
             battleStart.gameObject.activeSelf ||
             battleDefense.gameObject.activeSelf;
    }

    /// <summary>
    /// Jumps straight to the start pose with SetState, while the two methods below move the camera
    /// gradually with PanTo.
    /// </summary>
    public override void ResetCamera() {
      view.GetCamera().SetState(TownCameraController.STATE_BATTLE_START);
    }

    public override void PanCameraToMiddle() {
      view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_MIDDLE);
    }

    public override void PanCameraToEnd() {
      view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_END);
    }

    /// <summary>
    /// Fixed value handed to the base battle controller. The transport battle uses 7.3 instead.
    /// </summary>
    public override float GetUnitsRunToPositionDuration() {
      return 6.7f;
    }

  }
}
