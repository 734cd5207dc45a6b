// Stand-in for the Unity engine: 2D bodies and colliders, layer rules, overlap queries and triggers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    /// <summary>Moves its object by its velocity each physics step; a dynamic body falls by gravityScale * Physics2D.gravity.</summary>
    public class Rigidbody2D : Component
    {
        [NonSerialized]
        private Vector2 pendingForce;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyConstraints2D constraints { get; set; }
        public bool useFullKinematicContacts { get; set; }

        public Vector2 linearVelocity
        {
            get => velocity;
            set => velocity = value;
        }

        public float linearDamping
        {
            get => drag;
            set => drag = value;
        }

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.eulerAngles = new Vector3(0f, 0f, value);
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / (mass > 0f ? mass : 1f);
            }
            else
            {
                pendingForce += force;
            }
        }

        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }

        public void MoveRotation(float angle)
        {
            rotation = angle;
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        public bool IsAwake() => true;
        public bool IsSleeping() => false;

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                Vector2 v = velocity;
                v += (pendingForce / (mass > 0f ? mass : 1f) + Physics2D.gravity * gravityScale) * dt;
                if (drag > 0f)
                {
                    v *= 1f / (1f + drag * dt);
                }
                velocity = v;
            }
            pendingForce = Vector2.zero;
            Vector2 step = velocity * dt;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                step.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                step.y = 0f;
            }
            if (step.x != 0f || step.y != 0f)
            {
                Transform t = go.tr;
                t.position = t.position + new Vector3(step.x, step.y, 0f);
            }
            if (angularVelocity != 0f && !freezeRotation)
            {
                Transform t = go.tr;
                t.eulerAngles = new Vector3(0f, 0f, t.eulerAngles.z + angularVelocity * dt);
            }
        }
    }

    /// <summary>The world shape of a collider: an axis-aligned box or a circle (rotation is ignored).</summary>
    internal struct Shape
    {
        public bool circle;
        public Vector2 center;
        public Vector2 half;
        public float radius;

        public float MinX => center.x - (circle ? radius : half.x);
        public float MaxX => center.x + (circle ? radius : half.x);

        public bool Overlaps(Shape other)
        {
            if (circle && other.circle)
            {
                float reach = radius + other.radius;
                return (center - other.center).sqrMagnitude < reach * reach;
            }
            if (!circle && !other.circle)
            {
                return Math.Abs(center.x - other.center.x) < half.x + other.half.x
                    && Math.Abs(center.y - other.center.y) < half.y + other.half.y;
            }
            Shape round = circle ? this : other;
            Shape box = circle ? other : this;
            var closest = new Vector2(
                Mathf.Clamp(round.center.x, box.center.x - box.half.x, box.center.x + box.half.x),
                Mathf.Clamp(round.center.y, box.center.y - box.half.y, box.center.y + box.half.y));
            return (closest - round.center).sqrMagnitude < round.radius * round.radius;
        }

        public bool Contains(Vector2 point)
        {
            if (circle)
            {
                return (point - center).sqrMagnitude <= radius * radius;
            }
            return Math.Abs(point.x - center.x) <= half.x && Math.Abs(point.y - center.y) <= half.y;
        }

        /// <summary>Where a ray enters the shape (0 when it starts inside), or -1.</summary>
        public float RayEntry(Vector2 origin, Vector2 direction, out Vector2 normal)
        {
            normal = -direction;
            if (Contains(origin))
            {
                return 0f;
            }
            if (circle)
            {
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, direction);
                float c = m.sqrMagnitude - radius * radius;
                float discriminant = b * b - c;
                if (discriminant < 0f || b > 0f)
                {
                    return -1f;
                }
                float t = -b - (float)Math.Sqrt(discriminant);
                normal = (origin + direction * t - center).normalized;
                return t;
            }
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = direction[axis], lo = center[axis] - half[axis], hi = center[axis] + half[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = axis == 0 ? new Vector2(-Math.Sign(d), 0f) : new Vector2(0f, -Math.Sign(d));
                }
                far = Math.Min(far, t2);
            }
            return near <= far && near >= 0f ? near : -1f;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public float density { get; set; } = 1f;
        public bool usedByEffector { get; set; }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = go?.tr; t != null; t = t.parentTransform)
                {
                    foreach (Component component in t.go.components)
                    {
                        if (component is Rigidbody2D body && !body.destroyed)
                        {
                            return body;
                        }
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Shape shape = WorldShape();
                Vector2 half = shape.circle ? new Vector2(shape.radius, shape.radius) : shape.half;
                return new Bounds(new Vector3(shape.center.x, shape.center.y, go.tr.position.z), new Vector3(half.x * 2f, half.y * 2f, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point) => WorldShape().Contains(point);

        public bool IsTouching(Collider2D collider) => Physics2D.IsTouching(this, collider);

        internal abstract Shape WorldShape();

        /// <summary>The offset in world space: position + rotation * (lossyScale * offset).</summary>
        internal Vector2 WorldCenter() => go.tr.TransformPoint(offset);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }

        internal override Shape WorldShape()
        {
            Vector3 scale = go.tr.lossyScale;
            return new Shape
            {
                center = WorldCenter(),
                half = new Vector2(Math.Abs(size.x * scale.x) / 2f + edgeRadius, Math.Abs(size.y * scale.y) / 2f + edgeRadius)
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 scale = go.tr.lossyScale;
            return new Shape
            {
                circle = true,
                center = WorldCenter(),
                radius = Math.Abs(radius) * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y))
            };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Vector2 centroid => point;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        private static readonly string[] builtInNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        /// <summary>Only Unity's built-in layer names are known; others give -1.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(builtInNames, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : index;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < builtInNames.Length ? builtInNames[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    /// <summary>
    /// The layer collision matrix, overlap queries and the trigger step. Two colliders can trigger
    /// when at least one is a trigger, both are enabled on active objects, their layers collide,
    /// and they do not belong to one body (same object, one inside the other's hierarchy, or the
    /// same Rigidbody2D). There is no collision response.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static readonly uint[] ignoreMatrix = new uint[32];
        private static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool callbacksOnDisable { get; set; } = true;

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(layer1), "layer numbers must be between 0 and 31");
            }
            if (ignore)
            {
                ignoreMatrix[layer1] |= 1u << layer2;
                ignoreMatrix[layer2] |= 1u << layer1;
            }
            else
            {
                ignoreMatrix[layer1] &= ~(1u << layer2);
                ignoreMatrix[layer2] &= ~(1u << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(layer1), "layer numbers must be between 0 and 31");
            }
            return (ignoreMatrix[layer1] & (1u << layer2)) != 0;
        }

        /// <summary>The layers that collide with the given one, as a mask.</summary>
        public static int GetLayerCollisionMask(int layer) => (int)~ignoreMatrix[layer];

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore)
            {
                ignoredPairs.Add(Key(collider1, collider2));
            }
            else
            {
                ignoredPairs.Remove(Key(collider1, collider2));
            }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignoredPairs.Contains(Key(collider1, collider2));
        }

        public static bool IsTouching(Collider2D collider1, Collider2D collider2)
        {
            return contacts.Contains(Key(collider1, collider2));
        }

        // ---- Queries ----

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider2D collider in Queryable(layerMask))
            {
                if (collider.WorldShape().Contains(point))
                {
                    return collider;
                }
            }
            return null;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(new Shape { circle = true, center = point, radius = radius }, layerMask);
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapBoxAll(point, size, angle, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(new Shape { center = point, half = new Vector2(Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f) }, layerMask);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D();
            Vector2 unit = direction.normalized;
            if (unit == Vector2.zero)
            {
                return best;
            }
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in Queryable(layerMask))
            {
                Shape shape = collider.WorldShape();
                if (!queriesStartInColliders && shape.Contains(origin))
                {
                    continue;
                }
                float t = shape.RayEntry(origin, unit, out Vector2 normal);
                if (t >= 0f && t <= distance && t < bestDistance)
                {
                    bestDistance = t;
                    best = new RaycastHit2D
                    {
                        collider = collider,
                        point = origin + unit * t,
                        normal = normal,
                        distance = t,
                        fraction = float.IsInfinity(distance) ? 0f : t / distance
                    };
                }
            }
            return best;
        }

        private static Collider2D[] Overlapping(Shape query, int layerMask)
        {
            var result = new List<Collider2D>();
            foreach (Collider2D collider in Queryable(layerMask))
            {
                if (collider.WorldShape().Overlaps(query))
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        private static IEnumerable<Collider2D> Queryable(int layerMask)
        {
            foreach (Collider2D collider in Engine.colliders.ToArray())
            {
                if (IsLive(collider) && (layerMask & (1 << collider.go.layerValue)) != 0 && (queriesHitTriggers || !collider.isTrigger))
                {
                    yield return collider;
                }
            }
        }

        private static bool IsLive(Collider2D collider)
        {
            return !collider.destroyed && !collider.dying && collider.enabledValue && collider.go.activeInHierarchy;
        }

        // ---- The physics step ----

        private static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        private struct LiveCollider
        {
            public Collider2D collider;
            public Shape shape;
            public float minX;
            public float maxX;
            public Rigidbody2D body;
        }

        /// <summary>Moves the bodies, then fires trigger exit, enter and stay messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.bodies.ToArray())
            {
                if (!body.destroyed && body.simulated && body.bodyType != RigidbodyType2D.Static && body.go.activeInHierarchy)
                {
                    body.Integrate(dt);
                }
            }

            var live = new List<LiveCollider>();
            foreach (Collider2D collider in Engine.colliders)
            {
                if (IsLive(collider))
                {
                    Shape shape = collider.WorldShape();
                    live.Add(new LiveCollider { collider = collider, shape = shape, minX = shape.MinX, maxX = shape.MaxX, body = collider.attachedRigidbody });
                }
            }
            live.Sort((a, b) => a.minX.CompareTo(b.minX));

            var current = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                LiveCollider a = live[i];
                for (int j = i + 1; j < live.Count && live[j].minX < a.maxX; j++)
                {
                    LiveCollider b = live[j];
                    if ((a.collider.isTrigger || b.collider.isTrigger) && a.shape.Overlaps(b.shape) && !Ignored(a, b))
                    {
                        current.Add(Key(a.collider, b.collider));
                    }
                }
            }

            var exits = new List<(Collider2D, Collider2D)>();
            var stays = new List<(Collider2D, Collider2D)>();
            foreach ((Collider2D, Collider2D) pair in contacts)
            {
                (current.Contains(pair) ? stays : exits).Add(pair);
            }
            var enters = new List<(Collider2D, Collider2D)>();
            foreach ((Collider2D, Collider2D) pair in current)
            {
                if (!contacts.Contains(pair))
                {
                    enters.Add(pair);
                }
            }
            contacts = current;

            foreach ((Collider2D a, Collider2D b) in exits)
            {
                SendPair(a, b, m => m.OnTriggerExit2D);
            }
            foreach ((Collider2D a, Collider2D b) in enters)
            {
                if (contacts.Contains((a, b)))
                {
                    SendPair(a, b, m => m.OnTriggerEnter2D);
                }
            }
            foreach ((Collider2D a, Collider2D b) in stays)
            {
                if (contacts.Contains((a, b)))
                {
                    SendPair(a, b, m => m.OnTriggerStay2D);
                }
            }
        }

        private static bool Ignored(LiveCollider a, LiveCollider b)
        {
            GameObject first = a.collider.go;
            GameObject second = b.collider.go;
            if (GetIgnoreLayerCollision(first.layerValue, second.layerValue))
            {
                return true;
            }
            if (first.tr.IsChildOf(second.tr) || second.tr.IsChildOf(first.tr))
            {
                return true;
            }
            if (a.body != null && ReferenceEquals(a.body, b.body))
            {
                return true;
            }
            return ignoredPairs.Count > 0 && ignoredPairs.Contains(Key(a.collider, b.collider));
        }

        /// <summary>Each side's scripts hear about the other collider; so do the scripts of a Rigidbody2D's object above it.</summary>
        private static void SendPair(Collider2D a, Collider2D b, Func<ScriptMethods, MethodInfo> select)
        {
            Send(a, b, select);
            Send(b, a, select);
        }

        private static void Send(Collider2D self, Collider2D other, Func<ScriptMethods, MethodInfo> select)
        {
            if (self.destroyed)
            {
                return;
            }
            Engine.SendTrigger(self.go, select, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.go, self.go))
            {
                Engine.SendTrigger(body.go, select, other);
            }
        }

        /// <summary>Ends the contacts of a collider that is being destroyed, with exit messages.</summary>
        internal static void RemoveCollider(Collider2D collider)
        {
            if (contacts.Count == 0)
            {
                return;
            }
            var ended = new List<(Collider2D, Collider2D)>();
            foreach ((Collider2D, Collider2D) pair in contacts)
            {
                if (ReferenceEquals(pair.Item1, collider) || ReferenceEquals(pair.Item2, collider))
                {
                    ended.Add(pair);
                }
            }
            foreach ((Collider2D a, Collider2D b) in ended)
            {
                contacts.Remove((a, b));
                SendPair(a, b, m => m.OnTriggerExit2D);
            }
        }

        internal static void RemoveColliders(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is Collider2D collider)
                {
                    RemoveCollider(collider);
                }
            }
            foreach (Transform child in gameObject.tr.children.ToArray())
            {
                RemoveColliders(child.go);
            }
        }

        internal static void ResetState()
        {
            Array.Clear(ignoreMatrix, 0, ignoreMatrix.Length);
            ignoredPairs.Clear();
            contacts = new HashSet<(Collider2D, Collider2D)>();
            gravity = new Vector2(0f, -9.81f);
            queriesHitTriggers = true;
            queriesStartInColliders = true;
        }
    }
}
