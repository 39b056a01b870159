/*
 * Fullscreen window that hosts the SkillManager. Opening it shows a tutorial step and leaves no
 * unit selected, picking a unit turns on editing for it, and closing reverts unsaved draft changes
 * before the base close.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;
using UnityEngine;

namespace prefabs {
	public class Training : FullscreenWindow {

		public SkillManager skillManager;

		void OnEnable () {
			Feedback.AddTutorialStep(Tutorial.NoShootingRangeStep()).Show();
			scene.audio.Sound.WINDOW_OPEN.Play();
			Reset();
		}

		public void ActivateUnit (TrainingUnit unit) {
			skillManager.Enable(unit);
		}

		public override void OnCloseClick () {
			skillManager.RevertAll();
			base.OnCloseClick();
		}

		public void OnResetClick () {
        	scene.audio.Sound.BUTTON.Play();
        	Reset();
        }

		void Reset () {
			skillManager.Disable();
		}
	}
}
