namespace scene.transitions {

    using RSG;

    /// <summary>
    /// Swaps views and snaps the target camera at once. It returns an already resolved promise, so
    /// callers can chain it like the animated transitions.
    /// </summary>
    public sealed class InstantTransition : ATransition {

        protected override IPromise DoRun(IViewState origin, IViewState target) {
            origin.OnLeave(target);
            target.OnEnter(origin);
            target.GetViewCamera().SetState(target.GetCameraState());
            return Promise.Resolved();
        }
    }
}
