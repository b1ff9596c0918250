// Stand-in for the game engine's 2D physics (UnityEngine): gravity on dynamic bodies, circle and
// box colliders, OnCollisionEnter2D once per contact, and a lossy bounce off non-dynamic colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
        public Vector2 velocity { get; set; }

        /// <summary>A force on a body of mass 1, applied over one physics step of 0.02 s.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    /// <summary>Taken as the box that bounds its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        struct Shape { public Vector2 c; public float r, hw, hh; public bool circle; }

        static Shape ShapeOf(Collider2D col)
        {
            Vector2 p = col.transform.position;
            if (col is CircleCollider2D cc) return new Shape { c = p, r = cc.radius, circle = true };
            var pts = ((PolygonCollider2D)col).points;
            float x0 = pts.Min(q => q.x), x1 = pts.Max(q => q.x), y0 = pts.Min(q => q.y), y1 = pts.Max(q => q.y);
            return new Shape { c = p + new Vector2((x0 + x1) / 2, (y0 + y1) / 2), hw = (x1 - x0) / 2, hh = (y1 - y0) / 2 };
        }

        /// <summary>How far a must move along the returned normal to stop overlapping b; 0 if apart.</summary>
        static float Overlap(Shape a, Shape b, out Vector2 normal)
        {
            normal = new Vector2(0, 1);
            var d = a.c - b.c;
            if (a.circle && b.circle)
            {
                float dist = d.magnitude, depth = a.r + b.r - dist;
                if (depth <= 0) return 0;
                if (dist > 1e-5f) normal = d / dist;
                return depth;
            }
            if (!a.circle && !b.circle)
            {
                float ox = a.hw + b.hw - Math.Abs(d.x), oy = a.hh + b.hh - Math.Abs(d.y);
                if (ox <= 0 || oy <= 0) return 0;
                if (ox < oy) { normal = new Vector2(Math.Sign(d.x) == 0 ? 1 : Math.Sign(d.x), 0); return ox; }
                normal = new Vector2(0, Math.Sign(d.y) == 0 ? 1 : Math.Sign(d.y)); return oy;
            }
            var circle = a.circle ? a : b;
            var box = a.circle ? b : a;
            var rel = circle.c - box.c;
            var closest = new Vector2(Math.Clamp(rel.x, -box.hw, box.hw), Math.Clamp(rel.y, -box.hh, box.hh));
            var away = rel - closest;
            float depthOut;
            Vector2 n;
            if (away.sqrMagnitude > 1e-10f)
            {
                depthOut = circle.r - away.magnitude;
                if (depthOut <= 0) return 0;
                n = away / away.magnitude;
            }
            else
            {
                float px = box.hw - Math.Abs(rel.x), py = box.hh - Math.Abs(rel.y);
                n = px < py ? new Vector2(rel.x < 0 ? -1 : 1, 0) : new Vector2(0, rel.y < 0 ? -1 : 1);
                depthOut = (px < py ? px : py) + circle.r;
            }
            normal = a.circle ? n : n * -1;
            return depthOut;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var active = Engine.Objects().Where(g => g.activeInHierarchy).ToList();
            var colliders = active.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            // Only dynamic bodies move, so a kinematic body keeps still whatever its velocity,
            // unlike Unity, where kinematic bodies move by their velocity.
            var bodies = active.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null && b.bodyType == RigidbodyType2D.Dynamic).ToList();
            foreach (var b in bodies)
            {
                b.velocity += gravity * dt;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var b in bodies)
                foreach (var mine in colliders.Where(c => c.gameObject == b.gameObject))
                    foreach (var other in colliders.Where(c => c.gameObject != b.gameObject).ToList())
                    {
                        if (!mine.enabled || !other.enabled) continue;
                        float depth = Overlap(ShapeOf(mine), ShapeOf(other), out var n);
                        if (depth <= 0) continue;
                        var pair = mine.GetHashCode() < other.GetHashCode() ? (mine, other) : (other, mine);
                        now.Add(pair);
                        var otherBody = other.gameObject.GetComponent<Rigidbody2D>();
                        // Two dynamic bodies that overlap are neither pushed apart nor slowed,
                        // unlike Unity, which resolves contacts between them too.
                        if (otherBody == null || otherBody.bodyType != RigidbodyType2D.Dynamic)
                        {
                            b.transform.position += (Vector3)(n * depth);
                            float vn = b.velocity.x * n.x + b.velocity.y * n.y;
                            if (vn < 0)
                            {
                                var tangent = b.velocity - n * vn;
                                float bounce = -vn * 0.5f < 1f ? 0 : -vn * 0.5f;
                                b.velocity = tangent * 0.95f + n * bounce;
                            }
                        }
                        if (touching.Contains(pair)) continue;
                        touching.Add(pair);
                        Enter(mine.gameObject, other.gameObject);
                        Enter(other.gameObject, mine.gameObject);
                    }
            touching.RemoveWhere(p => !now.Contains(p));
        }

        static void Enter(GameObject to, GameObject from)
        {
            if (to.destroyed) return;
            var collision = new Collision2D { gameObject = from };
            // Only enabled, active behaviours get the call, though Unity also sends collision
            // events to disabled MonoBehaviours.
            foreach (var mb in to.components.OfType<MonoBehaviour>().Where(m => m.Running).ToList())
            {
                var m = Engine.FindMethod(mb.GetType(), "OnCollisionEnter2D");
                if (m != null) Engine.Call(mb, m, new object[] { collision });
            }
        }
    }
}
