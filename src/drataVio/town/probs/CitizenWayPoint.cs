/*
 * One node of the citizens' walking graph, holding its exits and the three weights that
 * CitizenController rolls against on arrival.
 */
using UnityEngine;

namespace drataVio.town.probs
{
    public class CitizenWayPoint : MonoBehaviour
    {
        public CitizenWayPoint[] nextWayPoints;

        public float drunkenChance;
        public float idleChance;
        /// <summary>
        /// With the default walk weight of 1 and the other two at 0, a citizen always walks on from
        /// this point.
        /// </summary>
        public float walkChance = 1;

        public CitizenWayPoint GetNextWayPoint(CitizenWayPoint previousWayPoint = null)
        {
            if (nextWayPoints.Length == 1)
            {
                return nextWayPoints[0];
            }
            // A previous point that is null or not among the exits gives -1, so the first roll is
            // accepted. Otherwise rolls repeat until they miss the previous point. An empty exit
            // array makes the index 0 lookup throw.
            var previousIndex = previousWayPoint ? System.Array.IndexOf(nextWayPoints, previousWayPoint) : -1;
            int index;
            do
            {
                index = Random.Range(0, nextWayPoints.Length);
            }
            while (index == previousIndex);

            return nextWayPoints[index];
        }
    }
}
