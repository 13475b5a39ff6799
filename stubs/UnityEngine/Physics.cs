// Stand-in of the Unity engine: plain physics. Box, sphere, capsule and mesh colliders (by their
// bounds) and the CharacterController in world space; trigger and collision messages; Move and
// SimpleMove stopping at solid colliders; Raycast and OverlapSphere with layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity physics with boxes and spheres. Colliders register in a static list. Simulate
    /// compares the pairs touching now with the last step's pairs to send enter and exit messages.
    /// Queries and CharacterController moves test the live colliders in world space.
    /// </summary>
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }

    public abstract class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// World-space bounds of the shape.
        /// </summary>
        public abstract Bounds bounds { get; }

        internal virtual bool IsSphere(out Vector3 center, out float radius)
        {
            center = Vector3.zero;
            radius = 0f;
            return false;
        }

        internal bool Active
        {
            get { return m_Enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center = Vector3.zero;
        [SerializeField] internal Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds
        {
            get { return Physics.WorldBounds(transform, new Bounds(m_Center, m_Size)); }
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center = Vector3.zero;
        [SerializeField] internal float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool IsSphere(out Vector3 c, out float r)
        {
            c = transform.TransformPoint(m_Center);
            Vector3 s = transform.lossyScale;
            r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return true;
        }

        public override Bounds bounds
        {
            get
            {
                IsSphere(out var c, out var r);
                return new Bounds(c, Vector3.one * r * 2f);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center = Vector3.zero;
        [SerializeField] internal float m_Radius = 0.5f;
        [SerializeField] internal float m_Height = 2f;
        [SerializeField] internal int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        /// <summary>
        /// The box around the capsule along its axis (0 x, 1 y, 2 z).
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                float d = m_Radius * 2f, h = Mathf.Max(m_Height, d);
                Vector3 size = m_Direction == 0 ? new Vector3(h, d, d) : m_Direction == 1 ? new Vector3(d, h, d) : new Vector3(d, d, h);
                return Physics.WorldBounds(transform, new Bounds(m_Center, size));
            }
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] internal Mesh m_SharedMesh;
        [SerializeField] internal bool m_Convex;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        public override Bounds bounds
        {
            get { return Physics.WorldBounds(transform, m_SharedMesh != null ? m_SharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero)); }
        }
    }

    public class CharacterController : Collider
    {
        [SerializeField] internal Vector3 m_Center = Vector3.zero;
        [SerializeField] internal float m_Radius = 0.5f;
        [SerializeField] internal float m_Height = 2f;
        internal float fallSpeed;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
                float h = Mathf.Max(m_Height * Mathf.Abs(s.y), r * 2f);
                return new Bounds(transform.TransformPoint(m_Center), new Vector3(r * 2f, h, r * 2f));
            }
        }

        /// <summary>
        /// Moves along each axis in turn and stops at the first solid collider met.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            // Unlike Unity's, this controller is an axis-aligned box that neither slides along
            // slopes nor climbs steps; there is no slopeLimit, stepOffset or skinWidth here.
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            var hits = new List<Collider>();
            foreach (int axis in new[] { 0, 2, 1 })
            {
                float d = motion[axis];
                if (d == 0f)
                {
                    continue;
                }
                Vector3 step = Vector3.zero;
                step[axis] = d;
                Collider hit;
                float allowed = Physics.Sweep(this, step, out hit);
                if (hit != null)
                {
                    hits.Add(hit);
                    flags |= axis == 1 ? (d < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
                }
                Vector3 p = transform.position;
                p[axis] += allowed;
                transform.position = p;
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            collisionFlags = flags;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (var h in hits.Distinct())
            {
                var info = new ControllerColliderHit { controller = this, collider = h, moveDirection = motion.normalized };
                Messages.Send(gameObject, "OnControllerColliderHit", info, true);
            }
            return flags;
        }

        /// <summary>
        /// Speed per second along the ground; gravity is added, as Unity does.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            if (isGrounded)
            {
                fallSpeed = 0f;
            }
            fallSpeed += Physics.gravity.y * Time.deltaTime;
            Vector3 motion = new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            motion.y = fallSpeed * Time.deltaTime;
            Move(motion);
            if (isGrounded)
            {
                fallSpeed = 0f;
            }
            return isGrounded;
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    /// <summary>
    /// Holds flags only: nothing here moves a body or applies gravity or forces, unlike Unity,
    /// which simulates non-kinematic rigidbodies.
    /// </summary>
    public class Rigidbody : Component
    {
        [SerializeField] internal bool m_IsKinematic;
        [SerializeField] internal bool m_UseGravity = true;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also gives contacts, impulse and
    /// relativeVelocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform
        {
            // Always the collider's transform here; Unity gives the attached Rigidbody's transform
            // when there is one.
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> collisionPairs = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        internal static void Register(Collider c)
        {
            colliders.Add(c);
        }

        internal static void Unregister(Collider c)
        {
            colliders.Remove(c);
        }

        internal static void Reset()
        {
            colliders.Clear();
            triggerPairs.Clear();
            collisionPairs.Clear();
        }

        /// <summary>
        /// The world bounds of a local box moved by the transform.
        /// </summary>
        public static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 e = local.extents;
            Bounds b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return b;
        }

        static IEnumerable<Collider> Live()
        {
            return colliders.Where(c => c.Active && !c.m_GameObject.isAsset).ToArray();
        }

        static bool Overlaps(Collider a, Collider b, float skin = 0f)
        {
            bool sa = a.IsSphere(out var ca, out var ra);
            bool sb = b.IsSphere(out var cb, out var rb);
            if (sa && sb)
            {
                return (ca - cb).magnitude <= ra + rb + skin;
            }
            if (sa)
            {
                return b.bounds.SqrDistance(ca) <= (ra + skin) * (ra + skin);
            }
            if (sb)
            {
                return a.bounds.SqrDistance(cb) <= (rb + skin) * (rb + skin);
            }
            Bounds ba = a.bounds;
            ba.Expand(skin);
            return ba.Intersects(b.bounds);
        }

        /// <summary>
        /// The project's layer collision matrix: the UI layer meets only itself.
        /// </summary>
        static bool LayersMeet(Collider a, Collider b)
        {
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            return la == lb || la != 5 && lb != 5;
        }

        static bool HasBody(Collider c)
        {
            return c is CharacterController || c.attachedRigidbody != null;
        }

        static bool SameBody(Collider a, Collider b)
        {
            return a.transform.IsChildOf(b.transform.root) && b.transform.IsChildOf(a.transform.root) && (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody || a.gameObject == b.gameObject);
        }

        /// <summary>
        /// Sends OnTriggerEnter/Exit and OnCollisionEnter/Exit for the pairs that began or ended
        /// touching. A pair needs a Rigidbody or CharacterController on one side, as in Unity.
        /// </summary>
        internal static void Simulate()
        {
            // Only Enter and Exit messages are sent, unlike Unity, which also sends OnTriggerStay
            // and OnCollisionStay while a pair keeps touching. Capsules, meshes and rotated boxes
            // overlap by their world bounds boxes, not their real shapes.
            var live = Live().ToList();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowCollisions = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!HasBody(a) && !HasBody(b) || SameBody(a, b) || !LayersMeet(a, b))
                    {
                        continue;
                    }
                    if (a.m_IsTrigger || b.m_IsTrigger)
                    {
                        if (Overlaps(a, b))
                        {
                            nowTriggers.Add(Key(a, b));
                        }
                    }
                    else if ((a.attachedRigidbody != null && !a.attachedRigidbody.isKinematic || b.attachedRigidbody != null && !b.attachedRigidbody.isKinematic) && Overlaps(a, b, 0.02f))
                    {
                        nowCollisions.Add(Key(a, b));
                    }
                }
            }
            foreach (var p in nowTriggers.Where(p => !triggerPairs.Contains(p)).ToArray())
            {
                triggerPairs.Add(p);
                SendPair(p, "OnTriggerEnter", false);
            }
            foreach (var p in triggerPairs.Where(p => !nowTriggers.Contains(p)).ToArray())
            {
                triggerPairs.Remove(p);
                SendPair(p, "OnTriggerExit", false);
            }
            foreach (var p in nowCollisions.Where(p => !collisionPairs.Contains(p)).ToArray())
            {
                collisionPairs.Add(p);
                SendPair(p, "OnCollisionEnter", true);
            }
            foreach (var p in collisionPairs.Where(p => !nowCollisions.Contains(p)).ToArray())
            {
                collisionPairs.Remove(p);
                SendPair(p, "OnCollisionExit", true);
            }
        }

        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        static void SendPair((Collider a, Collider b) p, string message, bool collision)
        {
            Send(p.a, p.b, message, collision);
            Send(p.b, p.a, message, collision);
        }

        static void Send(Collider self, Collider other, string message, bool collision)
        {
            if (self.destroyed || self.m_GameObject.destroyed)
            {
                return;
            }
            object arg = collision ? (object)new Collision { collider = other } : other;
            bool exit = message.EndsWith("Exit");
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                targets.Add(rb.gameObject);
            }
            foreach (var go in targets)
            {
                if (exit ? !go.destroyed : go.activeInHierarchy)
                {
                    Messages.Send(go, message, arg, !exit);
                }
            }
        }

        /// <summary>
        /// How far the controller may move by the step before it meets a solid collider.
        /// </summary>
        internal static float Sweep(CharacterController cc, Vector3 step, out Collider hit)
        {
            hit = null;
            Bounds start = cc.bounds;
            float dist = step.magnitude;
            Vector3 dir = step / dist;
            float allowed = dist;
            foreach (var c in Live())
            {
                if (c == cc || c.m_IsTrigger || !LayersMeet(c, cc) || c.transform.IsChildOf(cc.transform) || cc.transform.IsChildOf(c.transform) && c is CharacterController)
                {
                    continue;
                }
                Bounds other = c.bounds;
                // Already inside: it does not hold the controller back.
                if (Shrink(start, 0.001f).Intersects(other))
                {
                    continue;
                }
                // Minkowski sum: the controller's centre against the other box grown by its size;
                // a box only touched from the side across the motion does not block it.
                Vector3 grownSize = other.size + start.size;
                for (int i = 0; i < 3; i++)
                {
                    if (step[i] == 0f)
                    {
                        grownSize[i] -= 0.002f;
                    }
                }
                var grown = new Bounds(other.center, grownSize);
                if (grown.IntersectRay(new Ray(start.center, dir), out float t) && t < allowed)
                {
                    allowed = Mathf.Max(0f, t - 0.001f);
                    hit = c;
                }
            }
            return allowed * Mathf.Sign(step[step.x != 0 ? 0 : step.y != 0 ? 1 : 2]);
        }

        static Bounds Shrink(Bounds b, float by)
        {
            return new Bounds(b.center, Vector3.Max(Vector3.zero, b.size - Vector3.one * by * 2f));
        }

        static bool InMask(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0)
            {
                return false;
            }
            bool hitTriggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            return hitTriggers || !c.m_IsTrigger;
        }

        /// <summary>
        /// Colliders other than spheres are hit on their world bounds box, so capsules, meshes and
        /// rotated boxes can be hit where Unity's exact shapes would be missed.
        /// </summary>
        internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float t;
            if (c.IsSphere(out var center, out var r))
            {
                Vector3 oc = ray.origin - center;
                float b = Vector3.Dot(oc, ray.direction);
                float cc = oc.sqrMagnitude - r * r;
                float disc = b * b - cc;
                if (disc < 0f)
                {
                    return false;
                }
                t = -b - Mathf.Sqrt(disc);
                if (t < 0f)
                {
                    // A ray that starts inside the sphere hits it at distance 0 here, unlike
                    // Unity's Physics.Raycast, which does not report colliders the ray starts
                    // inside.
                    t = cc <= 0f ? 0f : -b + Mathf.Sqrt(disc);
                }
                if (t < 0f)
                {
                    return false;
                }
            }
            else if (!c.bounds.IntersectRay(ray, out t))
            {
                return false;
            }
            if (t > maxDistance)
            {
                return false;
            }
            Vector3 point = ray.GetPoint(t);
            Vector3 normal = c.IsSphere(out center, out r) ? (point - center).normalized : BoxNormal(c.bounds, point);
            hit = new RaycastHit { point = point, distance = t, collider = c, normal = normal };
            return true;
        }

        static Vector3 BoxNormal(Bounds b, Vector3 p)
        {
            Vector3 d = p - b.center;
            Vector3 e = b.extents;
            Vector3 n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Mathf.Abs(e[i] - Mathf.Abs(d[i]));
                if (gap < best)
                {
                    best = gap;
                    n = Vector3.zero;
                    n[i] = Mathf.Sign(d[i]);
                }
            }
            return n;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live())
            {
                if (InMask(c, layerMask, q) && RaycastCollider(c, ray, maxDistance, out var h))
                {
                    hits.Add(h);
                }
            }
            // Sorted nearest first here; Unity does not promise any order for RaycastAll results.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var result = new List<Collider>();
            foreach (var c in Live())
            {
                if (!InMask(c, layerMask, q))
                {
                    continue;
                }
                // Colliders other than spheres count by their bounds box, so the query can take in
                // a capsule, mesh or rotated box that Unity would leave out.
                bool inside = c.IsSphere(out var center, out var r) ? (center - position).magnitude <= r + radius : c.bounds.SqrDistance(position) <= radius * radius;
                if (inside)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }
    }
}
