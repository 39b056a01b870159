/*
 * Switches a challenge battle between its start view and its play view, showing one at a time, and
 * drives the town camera through its battle states.
 */
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.town;

namespace battle
{
    public class ChallengeBattleController : ABattleController
    {
        public BattlePlayController battlePlay;
        public BattleStartController battleStart;

        public BattlePlayController ShowPlay()
        {
            // Both views are hidden first, so at most one is active. The shown controller is
            // returned so the caller can set it up.
            HideViews();

            battlePlay.gameObject.SetActive(true);

            return battlePlay;
        }

        public BattleStartController ShowStart()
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
        /// Counts as active while either view's GameObject is active itself, regardless of its
        /// parents.
        /// </summary>
        public override bool IsActive()
        {
            return battlePlay.gameObject.activeSelf
                   || battleStart.gameObject.activeSelf;
        }

        public override void ResetCamera()
        {
            // The start state is set through SetState, whereas the middle and end moves go through
            // PanTo.
            view.GetCamera().SetState(ChallengeTownCameraController.STATE_BATTLE_START);
        }

        public override void PanCameraToMiddle()
        {
            view.GetCamera().PanTo(ChallengeTownCameraController.STATE_BATTLE_MIDDLE);
        }

        public override void PanCameraToEnd()
        {
            view.GetCamera().PanTo(ChallengeTownCameraController.STATE_BATTLE_END);
        }

        public override float GetUnitsRunToPositionDuration()
        {
            return 5.4f;
        }
    }
}
