/*
 * Runs the battle view for transports: on init it turns off the standalone effects and puts the
 * camera in battle-start state, and nested view states drive the battle UI. BattleStartState and
 * BattlePlayState share PrepareBattle and UnprepareBattle from BaseState. Going from start
 * straight to play skips both the teardown on leaving start and the preparation on entering play,
 * so the battle setup carries over; any other transition tears the battle down and shows feedback.
 */
using scene.ui;
using scene;
using battle;
using drataVio.core.actions;

namespace drataVio.town
{
	public class TransportTownController : AView
	{
		public TransportTownCameraController cameraController;
		public TransportBattleController battleController;
		public UnityEngine.GameObject standaloneFX;

		/// <summary>
		/// Neither battle state below turns the standalone effects back on.
		/// </summary>
		protected override void DoInit()
		{
			standaloneFX.SetActive (false);
			cameraController.SetState (TransportTownCameraController.STATE_BATTLE_START);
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
			protected readonly TransportTownController transport;

			/// <summary>
			/// transport is the base's view cast with as, so it is null when that view is not a
			/// TransportTownController.
			/// </summary>
			protected BaseState(CameraState cameraState) : base(Controllers.transport, cameraState) {
				transport = view as TransportTownController;
			}

			protected void PrepareBattle()
			{
				prefabs.Window.HideSilently ();
				prefabs.Fullscreen.Hide ();
			}

			protected void UnprepareBattle()
			{
				transport.battleController.HideViews ();
				transport.battleController.Clear ();
				prefabs.Feedback.Show ();
			}
		}

		public sealed class BattleStartState : BaseState
		{
			private readonly BattleTargetModel _target;

			public BattleStartState(BattleTargetModel target) : base(TransportTownCameraController.STATE_BATTLE_START)
			{
				_target = target;
			}

			public override IViewState MakeSnapshot()
			{
				// Its only field is readonly, so the state object serves as its own snapshot.
				return this;
			}

			protected override void DoEnter(IViewState origin)
			{
				PrepareBattle ();

				UiController.headUpDisplay.Show (HUDView.START);
				transport.battleController.ShowStart ().SetData (_target);
			}

			protected override void DoLeave(IViewState target)
			{
				if (!(target is BattlePlayState)) {
					UnprepareBattle ();
				}
			}
		}

		public sealed class BattlePlayState : BaseState
		{
			private readonly GetBattleInfo.Result _result;

			/// <summary>
			/// Uses the same battle-start camera state as BattleStartState, so the camera does not
			/// change between the two.
			/// </summary>
			public BattlePlayState(GetBattleInfo.Result result) : base(TransportTownCameraController.STATE_BATTLE_START)
			{
				_result = result;
			}

			public override IViewState MakeSnapshot()
			{
				return this;
			}

			protected override void DoEnter(IViewState origin)
			{
				if (!(origin is BattleStartState)) {
					PrepareBattle ();
				}

				UiController.headUpDisplay.Show (HUDView.PLAY);
				transport.battleController.ShowPlay ().SetData (_result);
			}

			protected override void DoLeave(IViewState target)
			{
				// Leaving play always tears down, whatever the next state is.
				UnprepareBattle ();
			}
		}
	}
}
