/*
 * Binds a Halloween battle's start and play views to the shared battle base. ShowStart and
 * ShowPlay hide both views before switching one on and return it for data. Camera calls use the
 * HalloweenTownCameraController states, whose three poses hold identical values.
 */
using drataVio.core;
using drataVio.town;

namespace battle
{
    public class HalloweenBattleController : ABattleController
    {
        public play.BattlePlayController battlePlay;
        public start.BattleStartController battleStart;

        public play.BattlePlayController ShowPlay()
        {
            HideViews();
            battlePlay.gameObject.SetActive(true);
            return battlePlay;
        }

        public start.BattleStartController ShowStart()
        {
            HideViews();
            battleStart.gameObject.SetActive(true);
            return battleStart;
        }

        public void HideViews()
        {
            battlePlay.SetActive(false);
            battleStart.SetActive(false);
        }

        public void Clear()
        {
            RemoveAllUnits();
        }

        /// <summary>
        /// activeSelf ignores parent objects, so this reports each view's own switch and is true
        /// while either one is on.
        /// </summary>
        public override bool IsActive()
        {
            return battlePlay.gameObject.activeSelf || battleStart.gameObject.activeSelf;
        }

        public override void ResetCamera()
        {
            view.GetCamera().SetState(HalloweenTownCameraController.STATE_BATTLE_START);
        }

        public override void PanCameraToMiddle()
        {
            view.GetCamera().PanTo(HalloweenTownCameraController.STATE_BATTLE_MIDDLE);
        }

        public override void PanCameraToEnd()
        {
            view.GetCamera().PanTo(HalloweenTownCameraController.STATE_BATTLE_END);
        }

        public override float GetUnitsRunToPositionDuration()
        {
            // Returns 0, where the other battle controllers in this document return 6 to 9.
            return 0f;
        }
    }
}
