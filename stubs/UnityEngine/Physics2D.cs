// Stand-in for Unity's 2D physics: Rigidbody2D moves its object by its velocity each frame;
// circle, box and polygon colliders are plain shapes (a polygon is a box of its size); trigger
// messages go to both objects when two enabled colliders of different objects start or stop
// overlapping and one is a trigger. Nothing pushes anything apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // In this stub, velocity changes as soon as AddForce is called, and Force mode is
            // scaled by Time.deltaTime. Unity instead accumulates the force on the body and
            // applies it during the next physics simulation step.
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        internal virtual bool Round { get { return false; } }
        /// <summary>
        /// In this stub, a collider sits exactly on its transform's position and ignores the
        /// transform's rotation and scale. Unity's 2D colliders also have an offset and are rotated
        /// and scaled with their transform.
        /// </summary>
        internal Vector2 Center { get { return transform.position; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize { get { return new Vector2(radius, radius); } }
        internal override bool Round { get { return true; } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    /// <summary>Its outline is the box of its size.</summary>
    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { touching.Clear(); }

        private static Collider2D[] Colliders() { return Host.Live<Collider2D>().Where(c => c.enabled).ToArray(); }

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Host.Live<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }

            Collider2D[] all = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // In this stub, no Rigidbody2D is required for a pair to count. Unity sends
                    // trigger messages only when at least one collider of the pair is attached to
                    // a Rigidbody2D.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b)) now.Add((a, b));
                }
            }
            (Collider2D, Collider2D)[] left = touching.Where(p => !now.Contains(p)).ToArray();
            (Collider2D, Collider2D)[] entered = now.Where(p => !touching.Contains(p)).ToArray();
            touching = now;
            foreach ((Collider2D a, Collider2D b) in left) Notify("OnTriggerExit2D", a, b);
            foreach ((Collider2D a, Collider2D b) in entered) Notify("OnTriggerEnter2D", a, b);
        }

        private static void Notify(string message, Collider2D a, Collider2D b)
        {
            if (a.Alive && b.Alive) a.gameObject.SendMessage(message, b);
            if (a.Alive && b.Alive) b.gameObject.SendMessage(message, a);
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.Round && b.Round) return Vector2.Distance(a.Center, b.Center) < a.HalfSize.x + b.HalfSize.x;
            if (a.Round) return CircleBox(a.Center, a.HalfSize.x, b);
            if (b.Round) return CircleBox(b.Center, b.HalfSize.x, a);
            Vector2 d = a.Center - b.Center;
            return Math.Abs(d.x) < a.HalfSize.x + b.HalfSize.x && Math.Abs(d.y) < a.HalfSize.y + b.HalfSize.y;
        }

        private static bool CircleBox(Vector2 center, float radius, Collider2D box)
        {
            Vector2 c = box.Center, h = box.HalfSize;
            Vector2 nearest = new Vector2(Math.Clamp(center.x, c.x - h.x, c.x + h.x), Math.Clamp(center.y, c.y - h.y, c.y + h.y));
            return Vector2.Distance(center, nearest) < radius;
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D c in Colliders())
            {
                if (count == results.Length) break;
                bool hit = c.Round ? Vector2.Distance(point, c.Center) < radius + c.HalfSize.x : CircleBox(point, radius, c);
                if (hit) results[count++] = c;
            }
            return count;
        }

        /// <summary>Every collider the ray meets, nearest first; one it starts in is met at its origin.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float t = c.Round ? RayCircle(origin, d, c.Center, c.HalfSize.x) : RayBox(origin, d, c.Center, c.HalfSize);
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = m.x * d.x + m.y * d.y, k = m.x * m.x + m.y * m.y - r * r;
            if (k <= 0) return 0;
            float disc = b * b - k;
            return disc < 0 || b > 0 ? -1 : -b - MathF.Sqrt(disc);
        }

        private static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] origin = { o.x, o.y }, dir = { d.x, d.y }, min = { c.x - h.x, c.y - h.y }, max = { c.x + h.x, c.y + h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return -1;
            return Math.Max(near, 0);
        }
    }
}
