namespace scene.transitions {

    using RSG;

    public sealed class FadeAndPanTransition : ATransition {

        /// <summary>
        /// The order is fixed: origin leaves and target enters only after the fade out, and before
        /// the fade in.
        /// </summary>
        protected override IPromise DoRun(IViewState origin, IViewState target) {
            // initialization
            ACameraController originCam = origin.GetViewCamera();
            ACameraController targetCam = target.GetViewCamera();
            bool isTargetInViewHierarchy = target.GetView().IsActive();
            // precondition: target is in view hierarchy
            //     i.e. transition originated from one AViewController context and is directed towards another
            //     ensures looks smooth; no UI will be seen of target shifting into place
            // couples the fade out and panning to game context
            if (isTargetInViewHierarchy) {
                // The pan runs at the same time as the fade out, so the camera is mostly in place
                // when the target fades in.
                return Promise.All(
                    targetCam.PanTo(target.GetCameraState()),
                    originCam.FadeOut().Then(delegate {
                        origin.OnLeave(target);
                        target.OnEnter(origin);
                        return targetCam.FadeIn();
                    })
                );
            // decouples the fade out and panning of main camera in case of Window transition
            // feels better that way
            } else {
                 // Here the pan starts only after the swap, running alongside the fade in.
                 return originCam.FadeOut().Then(delegate {
                     origin.OnLeave(target);
                     target.OnEnter(origin);
                     return Promise.All(
                         targetCam.FadeIn(),
                         targetCam.PanTo(target.GetCameraState())
                     );
                 });
            }
        }
    }
}
