// Stand-in of the Unity engine: navigation with straight paths. An agent walks to its destination
// at its speed, turning towards where it goes.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        /// <summary>
        /// The straight line from the source to the target.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // The area mask is ignored, and each call yields the two end points with a complete
            // status and true. Unity searches the baked NavMesh and can return false or a partial
            // or invalid path.
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        [SerializeField] internal float m_Speed = 3.5f;
        [SerializeField] internal float m_AngularSpeed = 120f;
        [SerializeField] internal float m_Acceleration = 8f;
        [SerializeField] internal float m_StoppingDistance;
        [SerializeField] internal float m_Radius = 0.5f;
        [SerializeField] internal float m_Height = 2f;
        Vector3 destinationValue;
        bool hasPathValue;

        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        static NavMeshAgent()
        {
            Engine.FrameHooks += () =>
            {
                foreach (var a in agents.ToArray())
                {
                    a.Tick();
                }
            };
            Engine.ResetHooks += () => agents.Clear();
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
        public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destinationValue = target;
            hasPathValue = true;
            if (!agents.Contains(this))
            {
                agents.Add(this);
            }
            return true;
        }

        public void ResetPath()
        {
            hasPathValue = false;
            velocity = Vector3.zero;
        }

        void Tick()
        {
            if (destroyed)
            {
                agents.Remove(this);
                return;
            }
            if (!isActiveAndEnabled || !hasPathValue || isStopped)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 pos = transform.position;
            Vector3 to = destinationValue - pos;
            to.y = 0f;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(m_StoppingDistance, 0.01f))
            {
                velocity = Vector3.zero;
                return;
            }
            // The agent goes at full speed at once, in a straight line on the XZ plane.
            // Acceleration, radius and the NavMesh go unused here, whereas Unity's agent speeds up
            // by acceleration and follows the mesh.
            float step = Mathf.Min(m_Speed * Time.deltaTime, dist);
            Vector3 dir = to / dist;
            velocity = dir * m_Speed;
            if (updatePosition)
            {
                transform.position = pos + dir * step;
            }
            if (updateRotation && step > 0f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), m_AngularSpeed * Time.deltaTime);
            }
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        [SerializeField] internal Vector3 m_Size = Vector3.one;
        [SerializeField] internal bool m_Carving;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public bool carving { get { return m_Carving; } set { m_Carving = value; } }
    }
}
