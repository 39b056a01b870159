/*
 * Puts each citizen on its own random way point at start and ticks the promise timer that all
 * citizens' waits share.
 */
using RSG;
using System.Collections.Generic;
using UnityEngine;

namespace drataVio.town.probs
{
    public class CitizenSystemController : MonoBehaviour
    {
        public CitizenController[] citizens;
        public CitizenWayPoint[] wayPoints;

        public IPromiseTimer promiseTimer = new PromiseTimer();

        private void Start()
        {
            var freeWayPoints = new List<CitizenWayPoint>(wayPoints);
            foreach (var citizen in citizens)
            {
                // Removing the chosen point keeps start points distinct. With fewer way points
                // than citizens the list runs empty and indexing it throws.
                int randomIndex = Random.Range(0, freeWayPoints.Count);
                citizen.Init(this, freeWayPoints[randomIndex]);
                freeWayPoints.RemoveAt(randomIndex);
            }
        }

        private void Update()
        {
            promiseTimer.Update(Time.deltaTime);
        }
    }
}
