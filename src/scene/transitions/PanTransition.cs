namespace scene.transitions {

    using RSG;

    /// <summary>
    /// Swaps views before the camera moves, then returns the target camera's pan promise, which
    /// settles when panning ends.
    /// </summary>
    public sealed class PanTransition : ATransition {

        protected override IPromise DoRun(IViewState origin, IViewState target) {
            origin.OnLeave(target);
            target.OnEnter(origin);
            return target.GetViewCamera().PanTo(target.GetCameraState());
        }
    }
}
