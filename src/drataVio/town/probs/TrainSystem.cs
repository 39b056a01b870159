/*
 * Sends a train from start to end, then waits a random 45 to 180 seconds before the next run,
 * looping forever. Start hides the train at the start point. Each run shows the train and, every
 * frame, drives its position, wheel speed and particle time from one normalised time value, then
 * hides it and schedules the next wait. The component's own promise timer, ticked in Update, paces
 * everything.
 */
using RSG;
using UnityEngine;

namespace drataVio.town.probs
{
    public class TrainSystem : MonoBehaviour
    {
        public GameObject train;

        public Animator trainAnimator;

        public Transform start;
        public Transform end;

        public ParticleSystem smoke;
        public ParticleSystem steam;

        public AnimationCurve positionCurve;
        public AnimationCurve wheeleCurve;

        public float speed;

        private static readonly int ANIMATOR_WHEEL_SPPED = Animator.StringToHash("wheelSpeed");

        private readonly IPromiseTimer _promiseTimer = new PromiseTimer();

        private void Update()
        {
            _promiseTimer.Update(Time.deltaTime);
        }

        private void Start()
        {
            train.transform.position = start.position;
            train.SetActive(false);
            WaitForNextTrain().Done();
        }

        private IPromise WaitForNextTrain()
        {
            return _promiseTimer.WaitFor(Random.Range(45f, 180f))
                .Then(StartTrain);
        }

        private IPromise StartTrain()
        {
            train.SetActive(true);

            return _promiseTimer.WaitUntil(timeDelta =>
                {
                    // elapsedTime counts from when this wait began, so a speed of 0.1 finishes a
                    // run in 10 seconds. With speed 0 the time stays 0 and the run never
                    // completes.
                    var time = timeDelta.elapsedTime * speed;
                    smoke.time = time;
                    steam.time = time;

                    trainAnimator.SetFloat(ANIMATOR_WHEEL_SPPED, wheeleCurve.Evaluate(time));
                    // Vector3.Lerp clamps its factor, so curve values outside 0 to 1 hold the
                    // train at start or end.
                    train.transform.position = Vector3.Lerp(start.position, end.position, positionCurve.Evaluate(time));

                    return time >= 1;
                })
                .Then(() =>
                {
                    train.SetActive(false);
                })
                .Then(WaitForNextTrain);
        }
    }
}
