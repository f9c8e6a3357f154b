// Stand-in for the Unity engine: plain 2D physics (bodies moved by velocity, gravity, drag and forces; trigger
// overlaps reported as OnTriggerEnter2D/OnTriggerExit2D; ray casts) and the 3D collider's bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        Vector2 v, force;
        /// <summary>
        /// Nothing here puts a resting body to sleep: asleep turns true only through Sleep, whereas
        /// Unity lets bodies at rest fall asleep on their own.
        /// </summary>
        bool asleep;
        public float angularVelocity, gravityScale = 1, drag;
        public bool isKinematic;
        public Vector2 velocity { get => v; set { v = value; if (value != Vector2.zero) asleep = false; } }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (isKinematic) return;
            asleep = false;
            if (mode == ForceMode2D.Impulse) v += f; else force += f;
        }
        public void Sleep() => asleep = true;
        public void WakeUp() => asleep = false;
        public bool IsSleeping() => asleep;
        public bool IsAwake() => !asleep;

        internal override void EngineFixedTick(float dt)
        {
            if (asleep) return;
            if (!isKinematic)
            {
                v += (Physics2D.gravity * gravityScale + force) * dt;
                v *= 1f / (1f + dt * drag);
            }
            force = Vector2.zero;
            transform.position += (Vector3)(v * dt);
            if (angularVelocity != 0) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    /// <summary>A 3D collider: only its bounds, a box of <see cref="size"/> (host-set) scaled by the transform.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, Abs(transform.lossyScale)));
        internal static Vector3 Abs(Vector3 s) => new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center => transform.TransformPoint(offset);
        internal abstract Vector2 Half { get; }
        /// <summary>
        /// The box is Half around Center with no regard to rotation, whereas Unity's
        /// Collider2D.bounds encloses the rotated shape.
        /// </summary>
        public Bounds bounds => new Bounds(new Vector3(Center.x, Center.y, transform.position.z), Half * 2);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float R { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 Half => new Vector2(R, R);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live() => Engine.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.running && !c.destroyed).ToList();

        // Trigger pairs: at least one trigger, and a Rigidbody2D on one side (on the object or a parent).
        internal static void Simulate(float dt)
        {
            // Only trigger overlaps are found here. Two solid colliders pass through each other
            // and send no OnCollisionEnter2D, and no OnTriggerStay2D is sent while a pair keeps
            // touching, unlike Unity.
            var cs = Live();
            var body = cs.Select(c => c.GetComponentInParent<Rigidbody2D>()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider2D a = cs[i], b = cs[j];
                    if (a.gameObject == b.gameObject || !a.isTrigger && !b.isTrigger) continue;
                    if (body[i] == null ? body[j] == null : body[i] == body[j]) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                    if (Overlap(a, b)) now.Add((a, b));
                }
            var old = touching;
            touching = now;
            foreach (var p in old.Where(p => !now.Contains(p)).ToList()) { Tell(p.Item1, "OnTriggerExit2D", p.Item2); Tell(p.Item2, "OnTriggerExit2D", p.Item1); }
            foreach (var p in now.Where(p => !old.Contains(p)).ToList()) { Tell(p.Item1, "OnTriggerEnter2D", p.Item2); Tell(p.Item2, "OnTriggerEnter2D", p.Item1); }
        }

        // The message goes to the collider's object and to its body's object (as compound colliders report).
        static void Tell(Collider2D c, string message, Collider2D other)
        {
            if (c.go == null || c.go.destroyed) return;
            var rb = c.GetComponentInParent<Rigidbody2D>();
            foreach (var g in rb != null && rb.gameObject != c.gameObject ? new[] { c.gameObject, rb.gameObject } : new[] { c.gameObject })
                if (g.activeInHierarchy && !g.destroyed)
                    foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                        if (!m.destroyed && Engine.FindMethod(m.GetType(), message, 1) is var mi && mi != null) Engine.Invoke(mi, m, other);
        }

        /// <summary>
        /// Boxes are tested as axis-aligned whatever the transform's rotation, here and in RayBox,
        /// unlike Unity, which uses the rotated box.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return (ca.Center - cb.Center).magnitude <= ca.R + cb.R;
            if (a is CircleCollider2D c1) return CircleBox(c1, b);
            if (b is CircleCollider2D c2) return CircleBox(c2, a);
            Vector2 d = a.Center - b.Center, h = a.Half + b.Half;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
        }

        static bool CircleBox(CircleCollider2D c, Collider2D box)
        {
            Vector2 p = c.Center, m = box.Center, h = box.Half;
            var q = new Vector2(Mathf.Clamp(p.x, m.x - h.x, m.x + h.x), Mathf.Clamp(p.y, m.y - h.y, m.y + h.y));
            return (p - q).magnitude <= c.R;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c is CircleCollider2D cc ? RayCircle(origin, dir, cc.Center, cc.R) : RayBox(origin, dir, c.Center, c.Half);
                if (t >= 0 && t <= distance && t < best.distance) best = new RaycastHit2D { collider = c, distance = t };
            }
            return best.collider != null ? best : default;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 f = o - c;
            if (f.magnitude <= r) return 0;
            float b = Vector2.Dot(f, d), disc = b * b - (f.sqrMagnitude - r * r);
            if (disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = (i == 0 ? c.x - h.x : c.y - h.y), hi = (i == 0 ? c.x + h.x : c.y + h.y);
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
    }
}
