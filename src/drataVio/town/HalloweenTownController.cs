/*
 * Runs the Halloween boss battle as a view with two states. BattleStartState shows the start
 * screen for a target, and BattlePlayState plays a fetched battle. Each state clears the window
 * and fullscreen layers on entry and tears the battle down on exit. Moving from start to play
 * skips both steps, so the setup runs once across the pair. Both states pass the same camera state
 * to their base, and DoInit sets that state too.
 */
using System.Linq;
using battle;
using drataVio.core.actions;
using scene;
using scene.ui;

namespace drataVio.town
{
    /// <summary>
    /// The Halloween boss's battle view; like the npc town, its states switch between the start
    /// and play stages.
    /// </summary>
    public class HalloweenTownController : AView
    {
        public HalloweenTownCameraController cameraController;
        public HalloweenBattleController battleController;

        protected override void DoInit()
        {
            cameraController.SetState(HalloweenTownCameraController.STATE_BATTLE_START);
        }

        public override ACameraController GetCamera()
        {
            return cameraController;
        }

        public abstract class BaseState : AViewState
        {
            protected readonly HalloweenTownController halloween;

            // No Controllers entry exists for this view, so it is taken from the game's views.
            protected BaseState(CameraState cameraState) : base(GameController.instance.views.OfType<HalloweenTownController>().First(), cameraState)
            {
                halloween = view as HalloweenTownController;
            }

            public override IViewState MakeSnapshot()
            {
                // The state holds only readonly data, so the instance itself serves as its
                // snapshot.
                return this;
            }

            protected void PrepareBattle()
            {
                prefabs.Window.HideSilently();
                prefabs.Fullscreen.Hide();
            }

            protected void UnprepareBattle()
            {
                // Undoes the battle: its views are hidden and cleared, and the feedback layer
                // shows again.
                halloween.battleController.HideViews();
                halloween.battleController.Clear();
                prefabs.Feedback.Show();
            }
        }

        public sealed class BattleStartState : BaseState
        {
            private readonly BattleTargetModel _target;

            public BattleStartState(BattleTargetModel target) : base(HalloweenTownCameraController.STATE_BATTLE_START)
            {
                _target = target;
            }

            protected override void DoEnter(IViewState origin)
            {
                PrepareBattle();
                UiController.headUpDisplay.Show(HUDView.START);
                // The start screen gets the target, while play later gets the fetched battle
                // result instead.
                halloween.battleController.ShowStart().SetData(_target);
            }

            protected override void DoLeave(IViewState target)
            {
                // Going on to play keeps the prepared screen, and BattlePlayState then skips
                // PrepareBattle.
                if (!(target is BattlePlayState))
                {
                    UnprepareBattle();
                }
            }
        }

        public sealed class BattlePlayState : BaseState
        {
            private readonly GetBattleInfo.Result _result;

            public BattlePlayState(GetBattleInfo.Result result) : base(HalloweenTownCameraController.STATE_BATTLE_START)
            {
                _result = result;
            }

            protected override void DoEnter(IViewState origin)
            {
                // Coming from BattleStartState, whose DoLeave skipped UnprepareBattle, the screen
                // is still prepared.
                if (!(origin is BattleStartState))
                {
                    PrepareBattle();
                }
                UiController.headUpDisplay.Show(HUDView.PLAY);
                halloween.battleController.ShowPlay().SetData(_result);
            }

            protected override void DoLeave(IViewState target)
            {
                // Play is the last stage, so leaving it for any state tears the battle down.
                UnprepareBattle();
            }
        }
    }
}
