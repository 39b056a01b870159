/*
 * Runs a challenge battle as two view states on the challenge town view, which owns a camera with
 * three fixed poses and a ChallengeBattleController. Entering BattleStartState hides the window
 * and fullscreen layers and shows the start screen with the target. Moving on to BattlePlayState
 * keeps that setup and shows the play screen with the battle info. Leaving for any other state
 * hides the battle views, removes all units and shows the feedback layer, so setup and teardown
 * each run once per battle.
 */
using battle;
using Facebook.Unity;
using drataVio.animations;
using drataVio.core;
using drataVio.core.actions;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town
{
    public class ChallengeTownCameraController : ACameraController
    {
        /// <summary>
        /// The battle controller's ResetCamera and pan methods use these poses. Each pose is a
        /// position, an Euler rotation and two further values handed to CameraState.
        /// </summary>
        public static readonly CameraState STATE_BATTLE_START = new CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0f, 000f, 0f), 44, 0.6f);
        public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState(new Vector3(-12f, 3.86f, 008f), Quaternion.Euler(1f, 26f, -17f), 30, 0.3f);
        public static readonly CameraState STATE_BATTLE_END = new CameraState(new Vector3(011.9f, 010.26f, 14.59f), Quaternion.Euler(0.33f, -5.32f, 3.44f), 30, 1f);
    }

    public class ChallengeTownController : AView
    {
        public ChallengeTownCameraController cameraController;
        public ChallengeBattleController battleController;
        public GameObject standaloneFX;

        /// <summary>
        /// Starts with the standalone effects off and the camera already at the start pose, the
        /// same pose both battle states pass to their base.
        /// </summary>
        protected override void DoInit()
        {
            standaloneFX.SetActive(false);
            cameraController.SetState(ChallengeTownCameraController.STATE_BATTLE_START);
        }

        public override ACameraController GetCamera()
        {
            return cameraController;
        }

        public ABattleController GetBattle()
        {
            return battleController;
        }

        public abstract class BaseState : AViewState
        {
            protected readonly ChallengeTownController challenge;

            /// <summary>
            /// Every state binds to the shared Controllers.challenge view. The as-cast yields null
            /// if that view is of another type.
            /// </summary>
            protected BaseState(CameraState cameraState) : base(Controllers.challenge, cameraState)
            {
                challenge = view as ChallengeTownController;
            }

            protected void PrepareBattle()
            {
                prefabs.Window.HideSilently();
                prefabs.Fullscreen.Hide();
            }

            /// <summary>
            /// Runs once per battle: from BattleStartState only when the next state is not play,
            /// and on every exit from BattlePlayState.
            /// </summary>
            protected void UnprepareBattle()
            {
                challenge.battleController.HideViews();
                challenge.battleController.Clear();
                prefabs.Feedback.Show();
            }
        }

        public sealed class BattleStartState : BaseState
        {
            private readonly BattleTargetModel _target;

            public BattleStartState(BattleTargetModel target) : base(ChallengeTownCameraController.STATE_BATTLE_START)
            {
                _target = target;
            }

            /// <summary>
            /// The state's only field is readonly, so the instance itself serves as its snapshot.
            /// </summary>
            public override IViewState MakeSnapshot()
            {
                return this;
            }

            protected override void DoEnter(IViewState origin)
            {
                PrepareBattle();
                UiController.headUpDisplay.Show(HUDView.START);
                challenge.battleController.ShowStart().SetData(_target);
            }

            protected override void DoLeave(IViewState target)
            {
                // Going from start to play keeps the battle set up, and play's DoEnter skips
                // PrepareBattle for the same pair. Example: start → play → town prepares once and
                // tears down once, while start → town tears down right away.
                if (!(target is BattlePlayState))
                {
                    UnprepareBattle();
                }
            }
        }

        public sealed class BattlePlayState : BaseState
        {
            private readonly GetBattleInfo.Result _result;

            public BattlePlayState(GetBattleInfo.Result result) : base(ChallengeTownCameraController.STATE_BATTLE_START)
            {
                _result = result;
            }

            public override IViewState MakeSnapshot()
            {
                return this;
            }

            protected override void DoEnter(IViewState origin)
            {
                // Entering play from anywhere other than the start screen still needs the window
                // and fullscreen layers hidden.
                if (!(origin is BattleStartState))
                {
                    PrepareBattle();
                }
                UiController.headUpDisplay.Show(HUDView.PLAY);
                challenge.battleController.ShowPlay().SetData(_result);
            }

            protected override void DoLeave(IViewState target)
            {
                // Runs without a condition, because play is the last battle state and any exit
                // ends the battle.
                UnprepareBattle();
            }
        }
    }
}
