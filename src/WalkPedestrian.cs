/*
 * Moves a rigidbody along a looping list of waypoints. It aims velocity and facing at one
 * waypoint, and once close enough it advances to the next, wrapping to the first after the last.
 */
using UnityEngine;

public class WalkPedestrian : MonoBehaviour
{
    public Transform[] Waypoints;
    public float Speed;
    public int curWaypoint;
    private Rigidbody rigidBody;
    private int _waypoint;
    private Vector3 _target;

    void Start()
    {
        // Needs a Rigidbody on the same object. curWaypoint must be a valid index into Waypoints,
        // because NextWaypoint reads it at once.
        rigidBody = GetComponent<Rigidbody>();
        _waypoint = curWaypoint;
        NextWaypoint();
    }

    void NextWaypoint()
    {
        _target = Waypoints[_waypoint].position;
        Vector3 dir = _target - transform.position;
        // Velocity is set only when a waypoint is chosen, not on every physics step, so the speed
        // and direction hold until arrival.
        rigidBody.velocity = dir.normalized * Speed;

        transform.LookAt(_target);
    }

    void FixedUpdate()
    {
        // Compares squared distance, which avoids a square root. A threshold of 0.05 means arrival
        // within about 0.22 units.
        if ((_target - transform.position).sqrMagnitude < 0.05f)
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
