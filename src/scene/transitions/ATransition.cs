/*
 * Base for view transitions. Run calls the subclass's DoRun and attaches a Catch that logs any
 * rejection through Debug.LogError; the cast selects the Action<Exception> overload.
 */
namespace scene.transitions {

    using UnityEngine;
    using RSG;
    using System;

    public abstract class ATransition : ITransition {

        protected abstract IPromise DoRun(IViewState origin, IViewState target);

        public IPromise Run(IViewState origin, IViewState target) {
            return DoRun(origin, target).Catch((Action<Exception>)Debug.LogError);
        }
    }
}
