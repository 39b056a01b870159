namespace scene.transitions {
	using UnityEngine;

	public static class Transitions {

        /// <summary>
        /// Fades out and back in. Pans during fade. Can result in 
        /// enter and exit being called before and after fade respectively.
        /// </summary>
        public static readonly ITransition FADE_AND_PAN = new FadeAndPanTransition();
        /// <summary>
        /// Fades out, switches the views and the camera state, then fades back in.
        /// </summary>
        public static readonly ITransition FADE = new FadeTransition();
        /// <summary>
        /// Instant, possibly jarring transition that feels pretty crappy. 
        /// Do not use on non-Window types.
        /// </summary>
        public static readonly ITransition INSTANT = new InstantTransition();
        /// <summary>
        /// Two enter and exits get invoked on both contexts simultaneously.
        /// Panning happens at once.
        /// </summary>
        public static readonly ITransition PAN = new PanTransition();

        /// <summary>
        /// Pushes the target onto the view stack. The Replace variants swap out the current view
        /// instead.
        /// </summary>
        public static void FadeAndPanTo(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.NextView(FADE_AND_PAN, target, customRestoreAction);
        }

        public static void FadeAndPanReplace(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.ReplaceView(FADE_AND_PAN, target, customRestoreAction);
        }

        public static void FadeTo(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.NextView(FADE, target, customRestoreAction);
        }

        public static void FadeReplace(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.ReplaceView(FADE, target, customRestoreAction);
        }

        public static void InstantTo(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.NextView(INSTANT, target, customRestoreAction);
        }

        public static void InstantReplace(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.ReplaceView(INSTANT, target, customRestoreAction);
        }

        public static void PanTo(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.NextView(PAN, target, customRestoreAction);
        }

        public static void PanReplace(IViewState target, System.Action customRestoreAction = null) {
            GameController.instance.ReplaceView(PAN, target, customRestoreAction);
        }

        /// <summary>
        /// Pops to the previous view using the given transition.
        /// </summary>
        public static void Back(ITransition transition) {
            GameController.instance.ViewBack(transition);
        }

        public static void BackInstant() {
            GameController.instance.ViewBackInstant();
        }
	}
}
