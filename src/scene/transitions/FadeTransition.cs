/*
 * Fades the origin camera out, then swaps the views and snaps the target camera to its state while
 * the screen is dark. Finally it fades the target camera in; the returned promise settles after
 * the fade-in.
 */
namespace scene.transitions {

    using RSG;

    public sealed class FadeTransition : ATransition {

        protected override IPromise DoRun(IViewState origin, IViewState target) {
            ACameraController originCam = origin.GetViewCamera();
            ACameraController targetCam = target.GetViewCamera();
            return originCam.FadeOut().Then(delegate {
                origin.OnLeave(target);
                target.OnEnter(origin);
                target.GetViewCamera().SetState(target.GetCameraState());
                return targetCam.FadeIn();
            });
        }
    }
}
