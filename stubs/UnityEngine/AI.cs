// Stands in for the engine's navigation (UnityEngine.AI) and audio mixer (UnityEngine.Audio). The agent walks a straight
// line to its destination at its speed, as if the ground were open.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> _walking = new List<NavMeshAgent>();

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 destination { get; set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void ResetPath() => hasPath = false;
        public void CompleteOffMeshLink() { }

        void OnEnable() => _walking.Add(this);
        void OnDisable() => _walking.Remove(this);

        // After Update each frame: a step toward the destination, stopping at the stopping distance.
        internal static void StepAll()
        {
            foreach (var a in _walking.ToArray())
            {
                if (!a.hasPath) continue;
                var pos = a.transform.position;
                var to = a.destination - pos;
                float rest = to.magnitude - a.stoppingDistance;
                float step = Mathf.Min(a.speed * Time.deltaTime, Mathf.Max(0f, rest));
                if (step <= 0f) continue;
                // within a millimetre of its stop the agent stands on it
                a.transform.position = rest - step < 1e-3f ? a.destination - to.normalized * a.stoppingDistance : pos + to.normalized * step;
                a.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { _values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
