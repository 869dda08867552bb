// A stand-in for the Unity engine (a straight-line nav agent on all-walkable ground), not the engine.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The ground is all walkable, so the point itself is on the nav mesh.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Ignores maxDistance and areaMask; Unity returns the nearest nav mesh point within
            // maxDistance, or false if none.
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool autoTraverseOffMeshLink = true;
        public bool updateRotation = true;
        [System.NonSerialized] private bool _hasDestination, _stopped;
        [System.NonSerialized] private Vector3 _destination;

        public Vector3 velocity { get; set; }
        public Vector3 destination { get => _hasDestination ? _destination : transform.position; set => SetDestination(value); }
        public float remainingDistance => _hasDestination ? Vector3.Distance(transform.position, _destination) : float.PositiveInfinity;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public bool isStopped => _stopped;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            _destination = target;
            _hasDestination = true;
            return true;
        }

        public void Stop() { _stopped = true; velocity = Vector3.zero; }
        public void Resume() { _stopped = false; }

        internal void Move(float dt)
        {
            if (!isActiveAndEnabled || _stopped || !_hasDestination)
            {
                velocity = Vector3.zero;
                return;
            }
            var from = transform.position;
            // Moves in a straight line at full speed; Unity's agent follows a path and
            // accelerates.
            var to = Vector3.MoveTowards(from, _destination, speed * dt);
            transform.position = to;
            velocity = dt > 0 ? (to - from) / dt : Vector3.zero;
            var flat = new Vector3(to.x - from.x, 0, to.z - from.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
