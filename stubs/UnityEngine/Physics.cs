// Stand-in for the Unity engine (UnityEngine): 2D boxes, bodies, raycasts, triggers and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table of four, not from the project's settings as in
        /// Unity.
        /// </summary>
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0, ["UI"] = 5, ["Collision"] = 8, ["CollisionTwo"] = 9 };

        int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    // Box = position + offset, size * |lossyScale|; no rotation.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal bool Live => enabled && gameObject.activeInHierarchy && !destroyed;

        internal (Vector2 min, Vector2 max) Bounds()
        {
            Vector2 center = transform.position + (Vector3)offset;
            var scale = transform.lossyScale;
            var half = new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
            return (center - half, center + half);
        }

        // Distance along the ray to the box, 0 when the ray starts inside or on it, -1 for a miss.
        internal float Cast(Vector2 origin, Vector2 direction, float distance)
        {
            var (min, max) = Bounds();
            float near = 0, far = distance;
            float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (d[axis] == 0)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis]) return -1;
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            return near;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            var (min, max) = Bounds();
            var (otherMin, otherMax) = other.Bounds();
            return min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y;
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    // Mass 1: an impulse adds to the velocity; gravity pulls at 9.81 * gravityScale.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force;
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            // The torque only accumulates: nothing here ever turns the body by angularVelocity,
            // unlike Unity.
            angularVelocity += torque;
        }

        internal void Step(float dt)
        {
            if (gravityScale == 0 && velocity.x == 0 && velocity.y == 0) return;
            velocity.y -= 9.81f * gravityScale * dt;
            // A body among its children is simulated on its own, so it keeps its place.
            var riders = transform.children.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b != null).Select(b => (b, b.transform.position)).ToList();
            // The body moves straight through solid boxes because no collisions are resolved,
            // whereas Unity stops bodies at non-trigger colliders.
            transform.position = transform.position + (Vector3)(velocity * dt);
            foreach (var (body, at) in riders) body.transform.position = at;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        // The nearest live box on the mask's layers, triggers included.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (var box in Host.boxes)
            {
                if (!box.Live || (layerMask & 1 << box.gameObject.layer) == 0) continue;
                float at = box.Cast(origin, direction, distance);
                if (at < 0 || at >= nearest) continue;
                nearest = at;
                hit.collider = box;
                hit.point = origin + direction * at;
            }
            return hit;
        }

        // Moves the bodies, then sends OnTriggerEnter2D to both objects of each trigger pair that starts to overlap.
        internal static void Step(float dt)
        {
            foreach (var body in Host.Live<Rigidbody2D>().ToList()) body.Step(dt);
            var boxes = Host.boxes.Where(b => b.Live).ToList();
            var now = new HashSet<(int, int)>();
            var enters = new List<(BoxCollider2D, BoxCollider2D)>();
            foreach (var a in boxes.Where(b => b.isTrigger))
            {
                bool aBody = a.GetComponent<Rigidbody2D>() != null;
                foreach (var b in boxes)
                {
                    if (a.gameObject == b.gameObject || !(aBody || b.GetComponent<Rigidbody2D>() != null) || !a.Overlaps(b)) continue;
                    var pair = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                    if (now.Add(pair) && !touching.Contains(pair)) enters.Add((a, b));
                }
            }
            // Only pairs that start to overlap are reported: no OnTriggerStay2D or OnTriggerExit2D
            // is ever sent, unlike Unity.
            touching = now;
            foreach (var (a, b) in enters)
            {
                Host.Send(a.gameObject, "OnTriggerEnter2D", b);
                Host.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }
}
