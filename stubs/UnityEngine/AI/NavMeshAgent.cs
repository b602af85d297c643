// Stand-in for Unity's NavMeshAgent: no navigation mesh; the agent walks its transform in a straight line toward
// the destination at its speed (scaled time), facing where it goes, and stops within stoppingDistance.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool _hasPath;
        bool _arrived;
        Vector3 _velocity;

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        /// <summary>
        /// Always false here because the path is ready at once, while Unity's agent can report true
        /// as it computes a path.
        /// </summary>
        public bool pathPending => false;

        public bool hasPath => _hasPath;

        public Vector3 velocity => _velocity;

        public float remainingDistance =>
            !_hasPath ? 0f : _arrived ? stoppingDistance : Vector3.Distance(transform.position, _destination);

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            _arrived = false;
            return true;
        }

        void Update()
        {
            _velocity = Vector3.zero;
            var left = remainingDistance - stoppingDistance;
            if (!_hasPath || left <= 0f || Time.deltaTime <= 0f) return;
            var position = transform.position;
            var direction = (_destination - position).normalized;
            var step = Mathf.Min(speed * Time.deltaTime, left);
            _arrived = step >= left;
            transform.position = _arrived ? _destination - direction * stoppingDistance : position + direction * step;
            _velocity = direction * (step / Time.deltaTime);
            var flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(flat);
        }

        void OnDisable()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
        }
    }
}
