/*
 * Callback that receives the Animator, its state info and layer index when an animation exits.
 */
using UnityEngine;

namespace drataVio.animations {
	public interface IAnimationExitListener {
		void OnAnimationExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	}
}
