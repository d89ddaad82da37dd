// Stand-in for Unity's physics and camera: box colliders of their object's lossy scale, bodies,
// raycasts, and enter events on new overlaps; a camera that looks straight down.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A box of its object's lossyScale around its position.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool active { get { return alive && enabled && gameObject.activeInHierarchy; } }

        /// <summary>
        /// The box stays aligned with the world axes and ignores the object's rotation, whereas a
        /// Unity box collider turns with its object.
        /// </summary>
        internal Vector3 min { get { return transform.position - Half(); } }
        internal Vector3 max { get { return transform.position + Half(); } }

        private Vector3 Half()
        {
            Vector3 scale = transform.lossyScale;
            return new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)) * 0.5f;
        }

        /// <summary>
        /// The body on this object or the nearest one above it, if any.
        /// </summary>
        internal Rigidbody body
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                {
                    Rigidbody found = t.GetComponent<Rigidbody>();
                    if (!(found is null))
                        return found;
                }
                return null;
            }
        }

        internal GameObject bodyObject
        {
            get
            {
                Rigidbody found = body;
                return found is null ? gameObject : found.gameObject;
            }
        }
    }

    /// <summary>
    /// No mass, gravity or velocity: here a body only decides which pairs raise events and which
    /// object the messages reach, while Unity's body also moves its object.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(int, int)> overlaps = new HashSet<(int, int)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
            hit = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hit, maxDistance);
        }

        /// <summary>
        /// Every enabled collider on an active object within reach, triggers included; a collider
        /// that holds the origin is skipped.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Ray ray = new Ray(origin, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Engine.components.OfType<Collider>().Where(c => c.active))
            {
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
                float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { collider.min.x, collider.min.y, collider.min.z };
                float[] hi = { collider.max.x, collider.max.y, collider.max.z };
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool inside = true, missed = false;
                for (int axis = 0; axis < 3; axis++)
                {
                    inside &= o[axis] >= lo[axis] && o[axis] <= hi[axis];
                    if (Mathf.Abs(d[axis]) < 1e-9f)
                    {
                        missed |= o[axis] < lo[axis] || o[axis] > hi[axis];
                        continue;
                    }
                    float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (inside || missed || near > far || near < 0f || near > maxDistance)
                    continue;
                hits.Add(new RaycastHit
                {
                    distance = near,
                    point = ray.origin + ray.direction * near,
                    transform = collider.bodyObject.transform
                });
            }
            return hits.ToArray();
        }

        /// <summary>
        /// After the frame's updates: each pair that now overlaps by more than 0.001 on every axis,
        /// did not before, has a body and does not share one, gets its enter events.
        /// </summary>
        internal static void Step()
        {
            List<Collider> colliders = Engine.components.OfType<Collider>().Where(c => c.active).ToList();
            List<(int, int)> now = new List<(int, int)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!Overlap(a, b))
                        continue;
                    (int, int) key = (System.Math.Min(a.id, b.id), System.Math.Max(a.id, b.id));
                    now.Add(key);
                    Rigidbody bodyA = a.body, bodyB = b.body;
                    if (!overlaps.Contains(key) && !(bodyA is null && bodyB is null) && !ReferenceEquals(bodyA, bodyB))
                        entered.Add((a, b));
                }
            // Only enter messages come from this record; no Stay or Exit messages are sent, which
            // Unity sends while a pair keeps touching and when it parts.
            overlaps.Clear();
            overlaps.UnionWith(now);
            foreach ((Collider a, Collider b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Notify(a, "OnTriggerEnter", b);
                    Notify(b, "OnTriggerEnter", a);
                }
                else
                {
                    Notify(a, "OnCollisionEnter", new Collision { gameObject = b.bodyObject });
                    Notify(b, "OnCollisionEnter", new Collision { gameObject = a.bodyObject });
                }
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return System.Math.Min(aMax.x, bMax.x) - System.Math.Max(aMin.x, bMin.x) > 0.001f
                && System.Math.Min(aMax.y, bMax.y) - System.Math.Max(aMin.y, bMin.y) > 0.001f
                && System.Math.Min(aMax.z, bMax.z) - System.Math.Max(aMin.z, bMin.z) > 0.001f;
        }

        private static void Notify(Collider collider, string message, object value)
        {
            collider.gameObject.SendMessage(message, value);
            if (!ReferenceEquals(collider.bodyObject, collider.gameObject))
                collider.bodyObject.SendMessage(message, value);
        }
    }

    /// <summary>
    /// Looks straight down: a screen point p is the world column at (p.x / 100, p.y / 100).
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // Any Camera on an active object tagged MainCamera counts, enabled or not; Unity
                // takes only an enabled one.
                return GameObject.FindGameObjectsWithTag("MainCamera")
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        /// <summary>
        /// The screen's width over its height: 16:9 unless the host sets another resolution.
        /// </summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x / 100f, transform.position.y, position.y / 100f), new Vector3(0f, -1f, 0f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * 100f, position.z * 100f, transform.position.y - position.y);
        }
    }
}
