/*
 * Moves a rigidbody around its waypoints in a loop, starting at curWaypoint, with a constant
 * velocity set toward each target in turn.
 */
using UnityEngine;

namespace drataVio.town
{
    public class Walk : MonoBehaviour
    {
        public Transform[] Waypoints;
        public float Speed;

        public int curWaypoint;

        Rigidbody _rigidBody;

        int _waypoint;
        Vector3 _target;

        void Start()
        {
            _rigidBody = GetComponent<Rigidbody>();
            _waypoint = curWaypoint;
            NextWaypoint();
        }

        void NextWaypoint()
        {
            _target = Waypoints[_waypoint].position;
            var dir = _target - transform.position;
            _rigidBody.velocity = dir.normalized * Speed;
            transform.LookAt(_target);
        }

        void Update()
        {
            var dir = _target - transform.position;
            // A squared distance below 1 means the object is within one unit of the target. The
            // index then advances and wraps to 0 after the last waypoint.
            if (dir.sqrMagnitude < 1)
            {
                _waypoint++;

                if (_waypoint >= Waypoints.Length)
                {
                    _waypoint = 0;
                }

                NextWaypoint();
            }
        }
    }
}
