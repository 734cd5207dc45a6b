// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get
            {
                ThrowIfDestroyed();
                return go;
            }
        }

        public Transform transform
        {
            get
            {
                ThrowIfDestroyed();
                return go?.tr;
            }
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        internal override string GetName() => go != null ? go.name : base.GetName();

        internal override void SetName(string value)
        {
            if (go != null)
            {
                go.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        internal void ThrowIfDestroyed()
        {
            if (destroyed)
            {
                throw new MissingReferenceException(GetType().Name + " used after it was destroyed");
            }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal ScriptMethods methods;

        public static void print(object message)
        {
            // Writes to standard error, whereas Unity's print logs through Debug.Log.
            Console.Error.WriteLine(message ?? "Null");
        }

        // ---- Coroutines ----

        /// <summary>Runs the routine up to its first yield now; the rest runs in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (go == null || !go.activeInHierarchy)
            {
                Engine.ReportError(new UnityException("no coroutine on " + name + ": its object is not active"));
                return null;
            }
            return Scheduler.Start(this, routine);
        }
    }

    /// <summary>
    /// Position and scale relative to the parent; world values are computed through the parent
    /// chain (position = parent position + parent scale * local position). The rotation is only kept.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue);
            set => localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 lossyScale => parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);

        /// <summary>
        /// Only stored here: unlike Unity, position, lossyScale and the point conversions below
        /// ignore rotation.
        /// </summary>
        public Vector3 localEulerAngles { get; set; }

        /// <summary>
        /// Internal in this stub, whereas Unity's TransformPoint and InverseTransformPoint are
        /// public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = point - position;
            Vector3 scale = lossyScale;
            return new Vector3(SafeDivide(local.x, scale.x), SafeDivide(local.y, scale.y), SafeDivide(local.z, scale.z));
        }

        private static float SafeDivide(float value, float divisor) => divisor == 0f ? 0f : value / divisor;

        // ---- Hierarchy ----

        /// <summary>Setting the parent keeps the world position and scale (as SetParent(p, true)).</summary>
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent != null && parent.IsChildOf(this))
            {
                Engine.ReportError(new UnityException(name + " cannot go under itself or its own child"));
                return;
            }
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                if (parent != null)
                {
                    Vector3 parentScale = parent.lossyScale;
                    localScaleValue = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
                }
                else
                {
                    localScaleValue = worldScale;
                }
            }
            if (go != null && go.inScene)
            {
                Engine.RefreshTree(go);
            }
        }

        /// <summary>Moves the transform under a new parent, keeping its local values, with no callbacks.</summary>
        internal void SetParentRaw(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        /// <summary>A child (active or not) by name, or by a path such as "a/b".</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.go.name == part && !child.go.destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Enumerates the direct children (a snapshot, so the loop may reparent or destroy them).</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
