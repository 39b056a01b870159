/*
 * Binds an NPC battle's start and play views to the shared battle base and to the NPC town camera
 * poses. Showing a view always hides both first, so at most one of the two is switched on through
 * these methods. The returned controller lets the caller chain SetData, and the unit run duration
 * is a fixed 6.5.
 */
using drataVio.core;
using drataVio.town;

namespace battle
{
    public class NpcBattleController : ABattleController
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
        /// True while either view's own GameObject flag is set, regardless of parent activity.
        /// </summary>
        public override bool IsActive()
        {
            return battlePlay.gameObject.activeSelf || battleStart.gameObject.activeSelf;
        }

        public override void ResetCamera()
        {
            // Sets the start pose through SetState, while the middle and end moves go through
            // PanTo.
            view.GetCamera().SetState(NpcTownCameraController.STATE_BATTLE_START);
        }

        public override void PanCameraToMiddle()
        {
            view.GetCamera().PanTo(NpcTownCameraController.STATE_BATTLE_MIDDLE);
        }

        public override void PanCameraToEnd()
        {
            view.GetCamera().PanTo(NpcTownCameraController.STATE_BATTLE_END);
        }

        public override float GetUnitsRunToPositionDuration()
        {
            return 6.5f;
        }
    }
}
