/*
 * Does the same job as the town battle controller, but has only a start view and a play view. Its
 * camera poses come from TransportTownCameraController instead of TownCameraController. Each Show
 * method hides both views before enabling the one it returns.
 */
using battle.play;
using battle.start;
using drataVio.core;
using UnityEngine;

namespace battle {
  public class TransportBattleController : ABattleController {
    public BattlePlayController battlePlay;
    public BattleStartController battleStart;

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

    public void HideViews() {
      battlePlay.SetActive(false);
      battleStart.SetActive(false);
    }

    public void Clear() {
      RemoveAllUnits();
    }

    /// <summary>
    /// With no defense view, only these two game objects decide whether the battle counts as
    /// active.
    /// </summary>
    public override bool IsActive() {
      return battlePlay.gameObject.activeSelf ||
             battleStart.gameObject.activeSelf;
    }

    public override void ResetCamera() {
      view.GetCamera().SetState(drataVio.town.TransportTownCameraController.STATE_BATTLE_START);
    }

    public override void PanCameraToMiddle() {
      view.GetCamera().PanTo(drataVio.town.TransportTownCameraController.STATE_BATTLE_MIDDLE);
    }

    public override void PanCameraToEnd() {
      view.GetCamera().PanTo( drataVio.town.TransportTownCameraController.STATE_BATTLE_END);
    }


    public override float GetUnitsRunToPositionDuration() {
      return 7.3f;
    }
  }
}
