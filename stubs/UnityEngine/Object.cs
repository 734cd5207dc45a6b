// Stand-in for the Unity engine: the base Object, its fake-null rule, Destroy, Instantiate and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private int instanceId = ++nextInstanceId;
        private string objectName = "";

        /// <summary>Set once the object is really gone (end of frame after Destroy, or DestroyImmediate).</summary>
        internal bool destroyed;

        /// <summary>Set by Destroy; the object stays usable until the end of the frame.</summary>
        internal bool destroyPending;

        /// <summary>Its destruction has begun (OnDisable/OnDestroy are running).</summary>
        internal bool dying;

        /// <summary>Loaded by Resources (a prefab or art placeholder): never part of the scene.</summary>
        internal bool isAsset;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        public int GetInstanceID() => instanceId;

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

        public static implicit operator bool(Object o) => IsAlive(o);

        /// <summary>Unity's rule: a destroyed object equals null; otherwise identity.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.destroyed;
            }
            if (xNull)
            {
                return y.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        /// <summary>A copy of a non-GameObject, non-Component object (art, materials).</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            copy.isAsset = false;
            copy.destroyPending = false;
            copy.dying = false;
            return copy;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Takes effect at the end of the frame (after the delay, if any).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>Takes effect at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }

        // ---- Find ----

        /// <summary>The first object of the type among the active scene objects (components or GameObjects).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object found in Engine.FindObjects(type, includeInactive))
            {
                return found;
            }
            return null;
        }
    }

    /// <summary>
    /// Copies GameObject hierarchies as Unity's Instantiate does: each component's serialized fields
    /// (public or [SerializeField], of a type Unity serializes) are copied, arrays and lists as new
    /// ones, [Serializable] classes by value, and references into the copied hierarchy are remapped
    /// to the copy. Fields Unity does not serialize keep the value the new component's constructor
    /// gave them.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> serializableCache = new Dictionary<Type, bool>();
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        /// <summary>A copy at the original's world position, as a new root of the scene.</summary>
        internal static Object Instantiate(Object original)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("nothing to copy: the original is null or destroyed");
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.go;
            if (sourceObject == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(sourceObject, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyComponent(source, (Component)pair.Value, map);
                }
            }
            root.name = sourceObject.name + "(Clone)";

            Transform sourceTransform = sourceObject.tr;
            // Only the world position is carried over. Rotation and scale keep the source's local
            // values, while Unity gives the copy the original's world rotation.
            root.tr.position = sourceTransform.position;
            Engine.EnterScene(root);
            return map[original];
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.tagValue = source.tagValue;
            copy.layerValue = source.layerValue;
            copy.activeValue = source.activeValue;
            Transform from = source.tr;
            Transform to = copy.tr;
            to.localPosition = from.localPosition;
            to.localEulerAngles = from.localEulerAngles;
            to.localScale = from.localScale;
            map[source] = copy;
            map[from] = to;

            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.tr.children)
            {
                if (child.go.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneObjects(child.go, map);
                childCopy.tr.SetParentRaw(to);
            }
            return copy;
        }

        private static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour sourceBehaviour)
            {
                ((Behaviour)target).enabledValue = sourceBehaviour.enabledValue;
            }
            foreach (FieldInfo field in GetFields(source.GetType()))
            {
                object value = field.GetValue(source);
                bool engineField = field.DeclaringType.Assembly == engineAssembly;
                field.SetValue(target, CopyValue(value, map, 0, engineField));
            }
        }

        /// <summary>The fields that Instantiate copies, from the type up to MonoBehaviour/Behaviour/Component.</summary>
        private static FieldInfo[] GetFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
            }
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsNonSerialized(field) || field.IsInitOnly || field.IsLiteral)
                    {
                        continue;
                    }
                    if (t.Assembly == engineAssembly)
                    {
                        // The stand-in's own components keep all their state in plain fields.
                        fields.Add(field);
                    }
                    else if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && IsSerializable(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            FieldInfo[] result = fields.ToArray();
            lock (fieldCache)
            {
                fieldCache[type] = result;
            }
            return result;
        }

        /// <summary>Marked [NonSerialized]: Unity's serializer skips it.</summary>
        private static bool IsNonSerialized(FieldInfo field)
        {
#pragma warning disable SYSLIB0050
            return field.IsNotSerialized;
#pragma warning restore SYSLIB0050
        }

        /// <summary>Whether Unity's serializer keeps a field of this type.</summary>
        internal static bool IsSerializable(Type type)
        {
            lock (serializableCache)
            {
                if (serializableCache.TryGetValue(type, out bool cached))
                {
                    return cached;
                }
            }
            bool result;
            if (type.IsArray)
            {
                result = type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                result = IsSerializableElement(type.GetGenericArguments()[0]);
            }
            else
            {
                result = IsSerializableElement(type);
            }
            lock (serializableCache)
            {
                serializableCache[type] = result;
            }
            return result;
        }

        private static bool IsSerializableElement(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsValueType && type.Assembly == engineAssembly)
            {
                return true;
            }
            if (type.IsArray || type.IsInterface || type.IsAbstract || type.IsPointer || type.ContainsGenericParameters)
            {
                return false;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            string space = type.Namespace ?? "";
            if (space == "System" || space.StartsWith("System.", StringComparison.Ordinal))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// A copy of one serialized value: objects inside the copied hierarchy are remapped, arrays
        /// and lists are new, [Serializable] classes are copied field by field.
        /// </summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engineField)
        {
            // Here a null field of a [Serializable] class type stays null in the copy. Unity's
            // serializer has no null for such classes and gives the copy a new instance.
            if (value == null)
            {
                return null;
            }
            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out Object mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
            {
                return value;
            }
            if (value is Array array && type.GetArrayRank() == 1)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, engineField), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var source = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, source.Count);
                foreach (object element in source)
                {
                    copy.Add(CopyValue(element, map, depth + 1, engineField));
                }
                return copy;
            }
            if (engineField || type.Assembly == engineAssembly)
            {
                return value;
            }
            if (depth >= MaxDepth || !IsSerializableElement(type))
            {
                return type.IsValueType ? value : null;
            }
            // Fields that are not serialized keep what the constructor gives them; without a
            // parameterless constructor they keep the original's value.
            bool constructed = !type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
            object result = constructed ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral)
                    {
                        continue;
                    }
                    bool serialized = !IsNonSerialized(field) && !field.IsInitOnly
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && IsSerializable(field.FieldType);
                    if (serialized)
                    {
                        field.SetValue(result, CopyValue(field.GetValue(value), map, depth + 1, false));
                    }
                    else if (!constructed)
                    {
                        field.SetValue(result, field.GetValue(value));
                    }
                }
            }
            return result;
        }
    }
}
