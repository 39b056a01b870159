/*
 * Runs a transition between two view states and returns an RSG promise for it.
 */
using RSG;

namespace scene.transitions {
	public interface ITransition {
		IPromise Run(IViewState origin, IViewState target);
	}
}
