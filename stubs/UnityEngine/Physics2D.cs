// Stand-in for the Unity engine (UnityEngine): 2D physics without simulation — LayerMask (layer names), Collider2D with
// BoxCollider2D, CircleCollider2D, PolygonCollider2D (point queries in world space), Physics2D (RaycastAll with a zero direction
// lists the colliders under a point; ignored layer pairs), RaycastHit2D, Rigidbody2D (keeps its values; impulses change its
// velocity), ForceMode2D, RigidbodyType2D, Collision2D for the messages the host raises where physics would. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public struct LayerMask
    {
        // the layers the project names; an object starts on the first
        static readonly string[] names = { "Default", "GameProducerConsumer", "GameFood", "GameConsumerHelper" };

        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public float density = 1f;

        // the Rigidbody2D on this object or the nearest parent
        internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();

        // what Unity's physics world holds: enabled, active, and not on a body with simulated off
        internal bool InWorld
        {
            get
            {
                if (this == null || !isActiveAndEnabled) return false;
                Rigidbody2D body = Body;
                return body == null || body.simulated;
            }
        }

        /// <summary>Whether the world point lies inside the shape (edges included), as placed by the transform.</summary>
        public bool OverlapPoint(Vector2 point) => InWorld && Contains(point);

        internal virtual bool Contains(Vector2 worldPoint)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y));
        }

        // the shape in local space
        internal abstract bool ContainsLocal(Vector2 p);
        internal abstract float LocalArea();

        internal float WorldArea() { Vector3 s = transform.lossyScale; return LocalArea() * Math.Abs(s.x * s.y); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool ContainsLocal(Vector2 p) => Math.Abs(p.x) <= size.x * 0.5f && Math.Abs(p.y) <= size.y * 0.5f;
        internal override float LocalArea() => Math.Abs(size.x * size.y);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float WorldRadius() { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }

        // a circle stays round: the radius scales by the larger of the scale's x and y
        internal override bool Contains(Vector2 worldPoint)
        {
            Vector2 centre = transform.position;
            float r = WorldRadius();
            return (worldPoint - centre).sqrMagnitude <= r * r;
        }
        internal override bool ContainsLocal(Vector2 p) => p.sqrMagnitude <= radius * radius;
        internal override float LocalArea() => (float)Math.PI * radius * radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        // a new collider has a unit square (no sprite outline is traced here)
        Vector2[] path = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        /// <summary>The outline (a copy each way).</summary>
        public Vector2[] points
        {
            get => (Vector2[])path.Clone();
            set => path = (Vector2[])(value ?? new Vector2[0]).Clone();
        }

        // even-odd rule over the outline; points on an edge count as inside
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                Vector2 a = path[i], b = path[j];
                if (OnSegment(p, a, b)) return true;
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        static bool OnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a, ap = p - a;
            float cross = ab.x * ap.y - ab.y * ap.x, len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return ap.sqrMagnitude < 1e-10f;
            if (Math.Abs(cross) > 1e-5f * Math.Sqrt(len2)) return false;
            float t = Vector2.Dot(ap, ab) / len2;
            return t >= 0f && t <= 1f;
        }

        internal override float LocalArea()
        {
            float a = 0f;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++) a += path[j].x * path[i].y - path[i].x * path[j].y;
            return Math.Abs(a) * 0.5f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        static Physics2D()
        {
            Engine.Resetting += () => ignored.Clear();
        }

        public static void IgnoreLayerCollision(int first, int second)
        {
            if (first < 0 || first >= 32 || second < 0 || second >= 32) throw new ArgumentException("IgnoreLayerCollision: no such layer (" + first + ", " + second + ").");
            ignored.Add(LayerPair(first, second));
        }

        static (int, int) LayerPair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));

        /// <summary>Only the zero direction is answered (nothing is swept): every collider, on any layer, that contains the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 from, Vector2 towards, float reach)
        {
            if (towards != Vector2.zero) throw new NotSupportedException("Physics2D.RaycastAll: this stand-in has no simulation; only a zero direction (a point query) is answered.");
            return Engine.AllObjects<Collider2D>().Where(c => c.OverlapPoint(from)).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        // ---- host: raise the messages where the engine's physics would ----

        /// <summary>OnTriggerEnter2D/OnTriggerExit2D to both objects (each gets the other collider), unless a collider is out of
        /// the physics world or their layers ignore each other. Returns whether it was raised.</summary>
        public static bool SimulateTrigger(Collider2D a, Collider2D b, bool enter)
        {
            if (!Touchable(a, b)) return false;
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            a.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>OnCollisionEnter2D to both objects, each with a Collision2D (src/ reads none of its values).</summary>
        public static bool SimulateCollision(Collider2D a, Collider2D b)
        {
            if (!Touchable(a, b)) return false;
            a.SendMessage("OnCollisionEnter2D", new Collision2D(), SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnCollisionEnter2D", new Collision2D(), SendMessageOptions.DontRequireReceiver);
            return true;
        }

        static bool Touchable(Collider2D a, Collider2D b) =>
            a != null && b != null && a.InWorld && b.InWorld && !ignored.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool simulated = true;
        public bool useAutoMass;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 centerOfMass;

        /// <summary>With useAutoMass, the sum over this body's colliders of density times (scaled) area; else 1.</summary>
        public float mass
        {
            get
            {
                if (!useAutoMass) return 1f;
                float m = GetComponentsInChildren<Collider2D>(true).Where(c => c.enabled && c.Body == this).Sum(c => c.density * c.WorldArea());
                return Math.Max(m, 0.0001f);
            }
        }

        public Vector2 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        /// <summary>No simulation: an impulse changes the velocity at once by impulse/mass. Only dynamic, simulated bodies move.</summary>
        public void AddForce(Vector2 push, ForceMode2D kind)
        {
            if (!simulated || bodyType != RigidbodyType2D.Dynamic) return;
            velocity += push / mass;
        }

        /// <summary>The impulse in the body's own axes.</summary>
        public void AddRelativeForce(Vector2 push, ForceMode2D kind) => AddForce(transform.rotation * push, kind);
    }

    /// <summary>What a receiver of OnCollisionEnter2D gets.</summary>
    public class Collision2D { }
}
