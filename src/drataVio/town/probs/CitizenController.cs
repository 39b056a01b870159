/*
 * Drives one townsperson on a NavMeshAgent through a graph of CitizenWayPoint objects. Init places
 * the citizen on a start point and begins an endless promise chain: walk to the next point, then
 * NextAction picks drunken, idle or walk from that point's weights and chains itself again. All
 * waits run on the promise timer owned by CitizenSystemController, which advances it each frame,
 * so Init needs that controller.
 */
using UnityEngine;
using UnityEngine.AI;
using drataVio.core;

namespace drataVio.town.probs
{
    public class CitizenController : MonoBehaviour
    {
        public NavMeshAgent navMeshAgent;
        public Animator animator;
        public bool isAdult;

        private CitizenSystemController _controller;
        private CitizenWayPoint _previousWayPoint;
        private CitizenWayPoint _currentWayPoint;

        public void Init(CitizenSystemController controller, CitizenWayPoint wayPoint)
        {
            _controller = controller;
            _currentWayPoint = wayPoint;
            _previousWayPoint = null;
            // Warp places the agent on the point at once instead of pathing there.
            navMeshAgent.Warp(wayPoint.transform.position);

            WalkToNextWayPoint()
                .Then(NextAction)
                .Done();
        }

        private RSG.IPromise NextAction()
        {
            // Example: drunken 0.2, idle 0.3 and walk 0.5 give a roll from 0 to 1. A roll of 0.1
            // makes an adult drunken, 0.4 idles and 0.7 walks on.
            var rand = Random.Range(0f, _currentWayPoint.drunkenChance + _currentWayPoint.idleChance + _currentWayPoint.walkChance);

            if (isAdult && rand <= _currentWayPoint.drunkenChance)
            {
                animator.SetBool("walk", false);
                animator.SetBool("drunken", true);

                return _controller.promiseTimer.WaitFor(5f)
                    .Then(() =>
                    {
                        animator.SetBool("drunken", false);
                    })
                    .Then(NextAction);
            }
            // A non-adult rolling 0.1 in that example falls through to here and idles, because the
            // drunken band lies inside this one when idleChance is not negative.
            if (rand <= _currentWayPoint.drunkenChance + _currentWayPoint.idleChance)
            {
                animator.SetBool("walk", false);

                return _controller.promiseTimer.WaitFor(5f)
                    .Then(NextAction);
            }

            return WalkToNextWayPoint()
                .Then(NextAction);
        }


        private RSG.IPromise WalkToNextWayPoint()
        {
            // Passing the previous point keeps the citizen from turning straight back, unless the
            // current point has a single exit.
            var nextWayPoint = _currentWayPoint.GetNextWayPoint(_previousWayPoint);
            _previousWayPoint = _currentWayPoint;
            _currentWayPoint = nextWayPoint;
            navMeshAgent.SetDestination(nextWayPoint.transform.position);

            // Waiting for hasPath first keeps the arrival check from reading remainingDistance
            // before a path exists. The walk animation starts only once the agent has a path.
            return _controller.promiseTimer.WaitUntil(a => navMeshAgent.hasPath)
                .Then(() =>
                {
                    animator.SetBool("walk", true);
                })
                .Then(_controller.promiseTimer.WaitUntilFunc(a => navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance));
        }
    }
}
