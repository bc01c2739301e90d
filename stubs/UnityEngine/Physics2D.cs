// Stand-in for Unity's 2D physics: rigidbodies (as circles) bouncing off static box and circle colliders in 0.02 s steps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        internal Vector2 v;

        public Vector2 velocity { get => v; set => v = value; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Rotation is ignored here: the offset is only scaled, and box extents are never rotated.
        /// In Unity the offset goes through the object's full rotation, so a rotated object has its
        /// collider in a different place.
        /// </summary>
        internal Vector2 Centre()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
        }

        /// <summary>World half extents (box) or radius (circle), scaled by the object's lossy scale.</summary>
        internal virtual Vector2 Half() => Vector2.zero;

        public Bounds bounds => new Bounds(Centre(), Half() * 2f);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Half()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Half()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Transform transform { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    internal static partial class World
    {
        private const float FixedStep = 0.02f;
        private static double accumulator;
        private static HashSet<(Rigidbody2D, Collider2D)> contacts;

        private static void InitPhysics()
        {
            accumulator = 0;
            contacts = new HashSet<(Rigidbody2D, Collider2D)>();
        }

        private static void StepPhysics(float dt)
        {
            for (accumulator += dt; accumulator >= FixedStep; accumulator -= FixedStep)
            {
                FixedUpdate();
            }
        }

        /// <summary>Moves each body (in sub-steps shorter than half its radius), pushes it out of static colliders and reflects its velocity.</summary>
        private static void FixedUpdate()
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            List<Collider2D> statics = new List<Collider2D>();
            foreach (Component c in components)
            {
                if (c.m_Destroyed || !InScene(c.go) || !c.go.activeInHierarchy)
                {
                    continue;
                }
                // Bodies are tested only against colliders that have no Rigidbody2D on themselves
                // or a parent. Bodies never hit each other, and trigger colliders are dropped, so
                // OnTriggerEnter2D never fires, unlike in Unity.
                if (c is Rigidbody2D rb)
                {
                    bodies.Add(rb);
                }
                else if (c is Collider2D col && col.m_Enabled && !col.isTrigger && Body(col.go) == null)
                {
                    statics.Add(col);
                }
            }
            HashSet<(Rigidbody2D, Collider2D)> now = new HashSet<(Rigidbody2D, Collider2D)>();
            List<(Rigidbody2D, Collider2D, Collider2D, Vector2)> hits = new List<(Rigidbody2D, Collider2D, Collider2D, Vector2)>();
            foreach (Rigidbody2D rb in bodies)
            {
                // Gravity is a fixed -9.81 on y here, while Unity reads Physics2D.gravity, whose
                // default has this value but can be changed.
                rb.v = rb.v + new Vector2(0f, -9.81f * rb.gravityScale * FixedStep);
                Collider2D own = (Collider2D)rb.GetComponent<CircleCollider2D>() ?? rb.GetComponent<BoxCollider2D>();
                own = own != null && own.m_Enabled ? own : null;
                float r = own == null ? 0f : own is CircleCollider2D ? own.Half().x : Math.Min(own.Half().x, own.Half().y);
                Vector2 move = rb.v * FixedStep;
                int n = r <= 0f ? 1 : Math.Min(50, Math.Max(1, (int)Math.Ceiling(move.magnitude / (r * 0.5f))));
                Transform t = rb.transform;
                for (int i = 0; i < n; i++)
                {
                    t.position = t.position + (Vector3)(move / n);
                    foreach (Collider2D col in r > 0f ? statics : new List<Collider2D>())
                    {
                        if (!Overlap(own.Centre(), r, col, out Vector2 normal, out float depth))
                        {
                            continue;
                        }
                        t.position = t.position + (Vector3)(normal * (depth + 1e-4f));
                        Vector2 v = rb.v;
                        float dot = Vector2.Dot(v, normal);
                        // This is a mirror bounce that keeps the body's speed. Under Unity's
                        // default 2D physics material, whose bounciness is 0, a body loses its
                        // speed along the normal instead.
                        rb.v = dot < 0f ? v - normal * (2f * dot) : v;
                        if (now.Add((rb, col)) && !contacts.Contains((rb, col)))
                        {
                            hits.Add((rb, own, col, v));
                        }
                    }
                }
            }
            contacts = now;
            foreach ((Rigidbody2D rb, Collider2D own, Collider2D col, Vector2 v) in hits)
            {
                Collide(col.go, new Collision2D { gameObject = rb.go, collider = own, otherCollider = col, rigidbody = rb, transform = rb.transform, relativeVelocity = v });
                Collide(rb.go, new Collision2D { gameObject = col.go, collider = col, otherCollider = own, transform = col.transform, relativeVelocity = -v });
            }
        }

        private static Rigidbody2D Body(GameObject go)
        {
            for (Transform t = go.tr; t != null; t = t.parentT)
            {
                if (t.go.GetComponent<Rigidbody2D>() is Rigidbody2D rb)
                {
                    return rb;
                }
            }
            return null;
        }

        /// <summary>Circle (c, r) against a static collider: the push-out normal and depth.</summary>
        private static bool Overlap(Vector2 c, float r, Collider2D col, out Vector2 normal, out float depth)
        {
            Vector2 o = col.Centre(), h = col.Half(), d = c - o;
            normal = new Vector2(0f, 1f);
            if (col is CircleCollider2D)
            {
                depth = r + h.x - d.magnitude;
                normal = d.magnitude > 0f ? d.normalized : normal;
                return depth > 0f;
            }
            if (Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y)
            {
                float px = h.x - Math.Abs(d.x), py = h.y - Math.Abs(d.y);
                normal = px < py ? new Vector2(d.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, d.y < 0f ? -1f : 1f);
                depth = Math.Min(px, py) + r;
                return true;
            }
            Vector2 e = new Vector2(d.x - Math.Clamp(d.x, -h.x, h.x), d.y - Math.Clamp(d.y, -h.y, h.y));
            depth = r - e.magnitude;
            normal = e.normalized;
            return depth > 0f;
        }

        /// <summary>
        /// Only OnCollisionEnter2D is sent here, while Unity also sends OnCollisionStay2D and
        /// OnCollisionExit2D.
        /// </summary>
        private static void Collide(GameObject go, Collision2D collision)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && InScene(go) && go.activeInHierarchy)
                {
                    Send(mb, Msg(mb, "OnCollisionEnter2D"), collision);
                }
            }
        }
    }
}
