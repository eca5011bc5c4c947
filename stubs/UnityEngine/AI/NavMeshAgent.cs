// Stand-in for UnityEngine.AI.NavMeshAgent: with no NavMesh baked, every point is reachable and the agent walks its
// transform straight toward the destination at speed units per second of scaled time, stopping within stoppingDistance.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public NavMeshPath path { get; set; } = new NavMeshPath();
        public bool hasPath { get; private set; }
        // True from SetDestination until the path is computed, on the next frame.
        public bool pathPending { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;

        // A disabled agent leaves the NavMesh and loses its path.
        public override bool enabled
        {
            get => base.enabled;
            set
            {
                if (!value) ResetPath();
                base.enabled = value;
            }
        }

        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            hasPath = pathPending = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = pathPending = false;
            velocity = Vector3.zero;
        }

        // Moves the agent there at once; its path is dropped.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        internal override void StandInTick()
        {
            pathPending = false;
            if (Time.deltaTime <= 0f) return;
            Vector3 position = transform.position;
            if (!hasPath || isStopped || Vector3.Distance(position, m_Destination) <= stoppingDistance)
                velocity = Vector3.zero;
            else
            {
                transform.position = Vector3.MoveTowards(position, m_Destination, speed * Time.deltaTime);
                velocity = (transform.position - position) / Time.deltaTime;
            }
            // The path ends when its end is reached.
            if (hasPath && transform.position == m_Destination) hasPath = false;
        }
    }
}
