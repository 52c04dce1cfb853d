// Stands in for the engine's navigation: an agent walks straight toward its destination; every point is on the mesh.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // no baked mesh: the point itself is the nearest walkable one
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored and the result is always true, whereas Unity
            // returns false when no mesh point lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination, nextPosition;
        bool m_Stopped, m_HasDestination;
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public int walkableMask = -1;
        public bool hasPath { get; private set; }

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
        /// <summary>
        /// No path is computed: hasPath turns true at once and the agent heads straight at the
        /// target, where Unity plans a route around obstacles.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            if (!hasPath) nextPosition = transform.position;
            m_Destination = target;
            hasPath = m_HasDestination = true;
            m_Stopped = false;
            return true;
        }
        public float remainingDistance { get { return m_HasDestination ? Vector3.Distance(nextPosition, m_Destination) : 0f; } }
        public void Stop() { m_Stopped = true; }
        public void Stop(bool stopUpdates) { m_Stopped = true; }
        public void Resume() { m_Stopped = false; }

        // moves toward the destination at speed; the path ends within stoppingDistance
        void Update()
        {
            if (updatePosition) nextPosition = transform.position;
            if (!hasPath || m_Stopped) return;
            Vector3 to = m_Destination - nextPosition;
            Vector3 next = Vector3.MoveTowards(nextPosition, m_Destination, speed * Time.deltaTime);
            nextPosition = next;
            if (updatePosition) transform.position = next;
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
            if (Vector3.Distance(next, m_Destination) <= Mathf.Max(stoppingDistance, 1e-4f)) hasPath = false;
        }
    }
}
