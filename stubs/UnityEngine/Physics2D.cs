// Stand-in for the Unity engine (UnityEngine): 2D physics without simulation — colliders answer point queries in world space,
// Physics2D.RaycastAll with a zero direction lists the colliders under a point, layers and masks, Rigidbody2D keeps its values,
// Collision2D/ContactPoint2D for the messages the host raises where physics would. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "GameProducerConsumer"; names[9] = "GameFood"; names[10] = "GameConsumerHelper";
        }

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public float density = 1f;

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // what Unity's physics world holds: enabled, active, and not on a body with simulated off
        internal bool InWorld
        {
            get
            {
                if (this == null || !isActiveAndEnabled) return false;
                Rigidbody2D body = attachedRigidbody;
                return body == null || body.simulated;
            }
        }

        /// <summary>Whether the world point lies inside the shape (edges included), as placed by the transform.</summary>
        public bool OverlapPoint(Vector2 point) => InWorld && Contains(point);

        internal virtual bool Contains(Vector2 worldPoint)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }

        // the shape in local space, offset already removed
        internal abstract bool ContainsLocal(Vector2 p);
        internal abstract Vector2[] Outline();
        internal abstract float LocalArea();

        internal float WorldArea() { Vector3 s = transform.lossyScale; return LocalArea() * Math.Abs(s.x * s.y); }

        public Bounds bounds
        {
            get
            {
                if (!InWorld) return new Bounds(transform.position, Vector3.zero);
                Vector2[] outline = Outline();
                var b = new Bounds(transform.TransformPoint(outline[0] + offset), Vector3.zero);
                foreach (Vector2 p in outline) b.Encapsulate(transform.TransformPoint(p + offset));
                return b;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool ContainsLocal(Vector2 p) => Math.Abs(p.x) <= size.x * 0.5f && Math.Abs(p.y) <= size.y * 0.5f;
        internal override float LocalArea() => Math.Abs(size.x * size.y);
        internal override Vector2[] Outline()
        {
            Vector2 h = size * 0.5f;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float WorldRadius() { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }

        // a circle stays round: the radius scales by the larger of the scale's x and y
        internal override bool Contains(Vector2 worldPoint)
        {
            Vector2 centre = transform.TransformPoint(offset);
            float r = WorldRadius();
            return (worldPoint - centre).sqrMagnitude <= r * r;
        }
        internal override bool ContainsLocal(Vector2 p) => p.sqrMagnitude <= radius * radius;
        internal override float LocalArea() => (float)Math.PI * radius * radius;
        internal override Vector2[] Outline() => new[] { new Vector2(-radius, -radius), new Vector2(radius, radius) };
    }

    public class PolygonCollider2D : Collider2D
    {
        // a new collider has a unit square (no sprite outline is traced here)
        List<Vector2[]> paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        /// <summary>The first path (a copy, as Unity hands out).</summary>
        public Vector2[] points
        {
            get => pathCount > 0 ? (Vector2[])paths[0].Clone() : new Vector2[0];
            set { if (pathCount == 0) pathCount = 1; paths[0] = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        }

        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count < value) paths.Add(new Vector2[0]);
                if (paths.Count > value) paths.RemoveRange(Math.Max(value, 0), paths.Count - Math.Max(value, 0));
            }
        }

        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
        public void SetPath(int index, Vector2[] points) => paths[index] = (Vector2[])(points ?? new Vector2[0]).Clone();

        // even-odd rule over all paths, so a path inside another is a hole; points on an edge count as inside
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] path in paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if (OnSegment(p, a, b)) return true;
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
                }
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
            float area = 0f;
            foreach (Vector2[] path in paths)
            {
                float a = 0f;
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++) a += path[j].x * path[i].y - path[i].x * path[j].y;
                area += Math.Abs(a) * 0.5f;
            }
            return area;
        }

        internal override Vector2[] Outline()
        {
            Vector2[] all = paths.SelectMany(p => p).ToArray();
            return all.Length > 0 ? all : new[] { Vector2.zero };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        static Physics2D()
        {
            Engine.Resetting += () => { ignored.Clear(); gravity = new Vector2(0f, -9.81f); queriesHitTriggers = true; };
        }

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("Layer numbers must be between 0 and 31.");
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        /// <summary>Only the zero direction is answered (nothing is swept): every collider in the layer mask that contains origin.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            if (direction != Vector2.zero) throw new NotSupportedException("Physics2D.RaycastAll: this stand-in has no simulation; only a zero direction (a point query) is answered.");
            return OverlapPointAll(origin, layerMask).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Engine.AllObjects<Collider2D>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger) && c.OverlapPoint(point))
                .ToArray();

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();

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

        /// <summary>OnCollisionEnter2D to both objects, each with a Collision2D seen from its side.</summary>
        public static bool SimulateCollision(Collider2D a, Collider2D b, Vector2 point, Vector2 normal, Vector2 relativeVelocity)
        {
            if (!Touchable(a, b)) return false;
            a.SendMessage("OnCollisionEnter2D", new Collision2D(b, a, relativeVelocity, new ContactPoint2D(point, normal, b, a, relativeVelocity)), SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnCollisionEnter2D", new Collision2D(a, b, -relativeVelocity, new ContactPoint2D(point, -normal, a, b, -relativeVelocity)), SendMessageOptions.DontRequireReceiver);
            return true;
        }

        static bool Touchable(Collider2D a, Collider2D b) =>
            a != null && b != null && a.InWorld && b.InWorld && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        public bool useAutoMass;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 centerOfMass;
        float explicitMass = 1f;

        /// <summary>With useAutoMass, the sum over this body's colliders of density times (scaled) area.</summary>
        public float mass
        {
            get
            {
                if (!useAutoMass) return explicitMass;
                float m = GetComponentsInChildren<Collider2D>(true).Where(c => c.enabled && c.attachedRigidbody == this).Sum(c => c.density * c.WorldArea());
                return Math.Max(m, 0.0001f);
            }
            set => explicitMass = Math.Max(value, 0.0001f);
        }

        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0f, 0f, value); }
        public Vector2 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        /// <summary>No simulation: a force changes the velocity at once (Impulse: force/mass; Force: force/mass over one fixed step). Only dynamic, simulated bodies move.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!simulated || bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        /// <summary>The force in the body's own axes.</summary>
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * relativeForce, mode);

        public void MovePosition(Vector2 position) => this.position = position;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Vector2 relativeVelocity { get; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;

        public ContactPoint2D(Vector2 point, Vector2 normal, Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            this.point = point; this.normal = normal; this.collider = collider; this.otherCollider = otherCollider; this.relativeVelocity = relativeVelocity;
        }
    }

    /// <summary>What a receiver of OnCollisionEnter2D gets: collider is the other object's, otherCollider its own.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
        public int contactCount => contacts.Length;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;

        public Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity, params ContactPoint2D[] contacts)
        {
            this.collider = collider; this.otherCollider = otherCollider; this.relativeVelocity = relativeVelocity;
            this.contacts = contacts ?? new ContactPoint2D[0];
        }
    }
}
