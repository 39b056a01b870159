/*
 * Plays idle horse animations at random intervals. Each wait lasts 5 to 15 seconds and ends by
 * firing one of two triggers, and the animation's exit, reported through IAnimationExitListener,
 * starts the next wait. The private promise timer advances only in this component's Update.
 */
using drataVio.animations;
using RSG;
using UnityEngine;

namespace drataVio.town.probs
{
    public class HorseController : MonoBehaviour, IAnimationExitListener
    {
        public Animator animator;

        private static readonly int ANIMATOR_LOOK_AROUND = Animator.StringToHash("lookAround");
        private static readonly int ANIMATOR_MOVING = Animator.StringToHash("moving");

        private readonly IPromiseTimer _promiseTimer = new PromiseTimer();

        private void Update()
        {
            _promiseTimer.Update(Time.deltaTime);
        }

        private void Start()
        {
            WaitAndStartNextAnimation().Done();
        }

        public void OnAnimationExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            WaitAndStartNextAnimation().Done();
        }

        private IPromise WaitAndStartNextAnimation()
        {
            return _promiseTimer.WaitFor(Random.Range(5f, 15f))
                .Then(HandleNextAnimation);
        }

        private void HandleNextAnimation()
        {
            // The int overload excludes 3, so the roll is 1 or 2. A 2 picks lookAround and a 1
            // picks moving.
            animator.SetTrigger(Random.Range(1, 3) > 1 ? ANIMATOR_LOOK_AROUND : ANIMATOR_MOVING);
        }
    }
}
