// Stand-in for the Unity engine: 2D bodies and colliders, layer rules and triggers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Moves its object by its velocity each physics step; it falls by gravityScale * Physics2D.gravity.
    /// The non-trigger colliders on its object stop against static colliders (walls).
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;

        internal void Integrate(float dt, List<Collider2D> walls)
        {
            velocity += Physics2D.gravity * gravityScale * dt;
            Vector2 step = velocity * dt;
            if (step.x != 0f || step.y != 0f)
            {
                step = Physics2D.StopAtWalls(this, step, walls);
                Transform t = go.tr;
                t.position = t.position + new Vector3(step.x, step.y, 0f);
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
        public float MinY => center.y - (circle ? radius : half.y);
        public float MaxY => center.y + (circle ? radius : half.y);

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
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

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

        internal abstract Shape WorldShape();

        /// <summary>The offset in world space: position + lossyScale * offset.</summary>
        internal Vector2 WorldCenter() => go.tr.TransformPoint(offset);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape WorldShape()
        {
            Vector3 scale = go.tr.lossyScale;
            return new Shape
            {
                center = WorldCenter(),
                half = new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f)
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

    /// <summary>
    /// The layer collision matrix and the trigger step. Two colliders can trigger
    /// when at least one is a trigger, both are enabled on active objects, their layers collide,
    /// and they do not belong to one body (same object, one inside the other's hierarchy, or the
    /// same Rigidbody2D). The only collision response is that a body stops at a wall.
    /// </summary>
    public static class Physics2D
    {
        private static readonly uint[] ignoreMatrix = new uint[32];
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(layer1), "a layer is a number from 0 to 31");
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
                throw new ArgumentOutOfRangeException(nameof(layer1), "a layer is a number from 0 to 31");
            }
            return (ignoreMatrix[layer1] & (1u << layer2)) != 0;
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
            var walls = new List<Collider2D>();
            foreach (Collider2D collider in Engine.colliders)
            {
                if (!collider.isTrigger && IsLive(collider) && collider.attachedRigidbody == null)
                {
                    walls.Add(collider);
                }
            }
            foreach (Rigidbody2D body in Engine.bodies.ToArray())
            {
                if (!body.destroyed && body.go.activeInHierarchy)
                {
                    body.Integrate(dt, walls);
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

        // Positions that were stopped at a wall may lie this far inside it after rounding; a
        // chosen tolerance, far below a frame's step.
        private const float Touch = 1e-4f;

        /// <summary>
        /// Shortens a body's step so that the non-trigger colliders on its object do not move into
        /// a wall (a live non-trigger collider with no Rigidbody2D on a layer that collides): first
        /// along x, then along y, each shape taken as its bounding box. The velocity along a
        /// blocked axis ends. A collider that already overlaps a wall may move out of it.
        /// </summary>
        internal static Vector2 StopAtWalls(Rigidbody2D body, Vector2 step, List<Collider2D> walls)
        {
            foreach (Component component in body.go.components)
            {
                if (!(component is Collider2D collider) || collider.isTrigger || !IsLive(collider))
                {
                    continue;
                }
                var blocking = new List<Shape>();
                foreach (Collider2D wall in walls)
                {
                    if (!GetIgnoreLayerCollision(collider.go.layerValue, wall.go.layerValue))
                    {
                        blocking.Add(wall.WorldShape());
                    }
                }
                Shape shape = collider.WorldShape();
                foreach (Shape w in blocking)
                {
                    if (shape.MinY < w.MaxY && shape.MaxY > w.MinY)
                    {
                        step.x = Clip(step.x, shape.MinX, shape.MaxX, w.MinX, w.MaxX);
                    }
                }
                shape.center.x += step.x;
                foreach (Shape w in blocking)
                {
                    if (shape.MinX < w.MaxX && shape.MaxX > w.MinX)
                    {
                        step.y = Clip(step.y, shape.MinY, shape.MaxY, w.MinY, w.MaxY);
                    }
                }
            }
            Vector2 v = body.velocity;
            body.velocity = new Vector2(step.x == 0f ? 0f : v.x, step.y == 0f ? 0f : v.y);
            return step;
        }

        /// <summary>A step along one axis, cut short where it would enter a wall's span from outside.</summary>
        private static float Clip(float step, float min, float max, float wallMin, float wallMax)
        {
            if (step > 0f && max <= wallMin + Touch)
            {
                return Math.Max(0f, Math.Min(step, wallMin - max));
            }
            if (step < 0f && min >= wallMax - Touch)
            {
                return Math.Min(0f, Math.Max(step, wallMax - min));
            }
            return step;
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
            return a.body != null && ReferenceEquals(a.body, b.body);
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
            contacts = new HashSet<(Collider2D, Collider2D)>();
            gravity = new Vector2(0f, -9.81f);
        }
    }
}
