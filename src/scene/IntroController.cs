using System;
using RSG;
using UnityEngine;
using drataVio;
using drataVio.cutscene;
using drataVio.cutscene.unit;
using drataVio.map;
using drataVio.town;
using scene.transitions;
using scene.ui;

namespace scene
{
	/// <summary>
	/// The intro a new player sees once named: the cutscene in the town, a flight over the map, and
	/// the town camera panning in from its intro end pose. Town, HUD and special events are set up
	/// for the intro while it runs.
	/// </summary>
	public class IntroController : ACutscene
	{
		private const float MAP_STEP_SECONDS = 1.5f;

		public SpecialEventsController specialEvents;
		// The cutscene's own camera and its units; the town camera stays off meanwhile.
		public GameObject cutscene;
		public Units units;

		public void StartIntro()
		{
			PrepareForIntro(true);
			UiController.headUpDisplay.Show(HUDView.INTRO);
			PlayCutscene()
				.Then(() => ShowMap(Transitions.FADE, MapCameraController.STATE_INTRO_1))
				.Then(() => ShowMap(Transitions.PAN, MapCameraController.STATE_INTRO_2))
				.Then(() => ShowMap(Transitions.PAN, MapCameraController.STATE_INTRO_3))
				.Then(() => EndIntro())
				.Done();
		}

		private IPromise PlayCutscene()
		{
			isRunning = true;
			cutscene.SetActive(true);
			return units.Go(this).Then(() => {
				isRunning = false;
				cutscene.SetActive(false);
			});
		}

		private IPromise ShowMap(ITransition transition, CameraState state)
		{
			return ChangeView(() => GameController.instance.ReplaceView(transition, new MapController.IntroMapState(state)))
				.Then(() => App.promiseTimer.WaitFor(MAP_STEP_SECONDS));
		}

		/// <summary>
		/// The town camera pans from the intro end pose, where PrepareForIntro left it, to its
		/// default.
		/// </summary>
		private IPromise EndIntro()
		{
			PrepareForIntro(false);
			return ChangeView(() => Transitions.FadeAndPanReplace(new TownController.DefaultState()));
		}

		private void PrepareForIntro(bool introRunning)
		{
			Controllers.town.PrepareForIntro(introRunning);
			UiController.headUpDisplay.main.PrepareForIntro(introRunning);
			specialEvents.PrepareForIntro(introRunning);
		}

		/// <summary>
		/// Resolves when the view change has ended, that is when no camera pans or fades any more.
		/// </summary>
		private static IPromise ChangeView(Action change)
		{
			change();
			return App.promiseTimer.WaitWhile(t => IsChanging(Controllers.map.camera) || IsChanging(Controllers.town.GetCamera()));
		}

		private static bool IsChanging(ACameraController camera)
		{
			return camera.IsAnimating() || camera.screenFader.gameObject.activeSelf;
		}
	}
}
