// Stand-in for Unity's 2D physics: BoxCollider2D as axis-aligned boxes, the trigger messages
// between them each frame, and Raycast.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 halfSize => Vector2.zero;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
        internal Vector2 center => (Vector2)transform.position + offset;

        /// <summary>The box's corners in the world, read once a frame.</summary>
        internal Vector2 min, max;
        internal void Measure()
        {
            min = center - halfSize;
            max = center + halfSize;
        }

        internal bool Overlaps(Collider2D other) => min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 halfSize => size / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Sends OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to both objects of each pair with a trigger.</summary>
        internal static void Step()
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            var live = Host.colliders.Where(c => c.Live).ToArray();
            foreach (var c in live) c.Measure();
            for (int i = 0; i < live.Length; i++)
            {
                if (!live[i].isTrigger) continue;
                for (int j = 0; j < live.Length; j++)
                {
                    var other = live[j];
                    if (i == j || other.gameObject == live[i].gameObject || (other.isTrigger && j < i) || !live[i].Overlaps(other)) continue;
                    var pair = (live[i], other);
                    now.Add(pair);
                    Tell(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (!self.destroyed && self.gameObject.activeInHierarchy)
                    foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (script.awoken) Host.Send(script, message, other);
        }

        /// <summary>The nearest collider along the ray within distance; triggers count, and a box around origin is hit at once.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 dir = direction.normalized;
            // With no hit, this stub returns distance float.MaxValue, while Unity's empty hit has
            // distance 0; test the collider for null instead.
            var hit = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Host.colliders.Where(c => c.Live))
            {
                c.Measure();
                float near = 0f, far = distance;
                if (!Slab(origin.x, dir.x, c.min.x, c.max.x, ref near, ref far) || !Slab(origin.y, dir.y, c.min.y, c.max.y, ref near, ref far)) continue;
                if (near < hit.distance) hit = new RaycastHit2D { collider = c, distance = near };
            }
            return hit;
        }

        static bool Slab(float start, float dir, float min, float max, ref float near, ref float far)
        {
            if (System.MathF.Abs(dir) < 1e-7f) return start >= min && start <= max;
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            near = System.MathF.Max(near, System.MathF.Min(t1, t2));
            far = System.MathF.Min(far, System.MathF.Max(t1, t2));
            return near <= far;
        }
    }
}
