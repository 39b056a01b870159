/*
 * Forwards an animator state exit to the IAnimationExitListener component on the animator's
 * object, which must have one.
 */
using UnityEngine;

namespace drataVio.animations
{
    public class AnimationExitStateMachine : StateMachineBehaviour
    {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponent<IAnimationExitListener>().OnAnimationExit(animator, stateInfo, layerIndex);
        }
    }
}
