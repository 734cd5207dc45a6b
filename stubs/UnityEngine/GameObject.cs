// Stand-in for the Unity engine: GameObject, its components, active flag and the scene lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal string tagValue = "Untagged";
        internal int layerValue;
        internal bool activeValue = true;

        /// <summary>Part of the running scene (gets lifecycle calls); false for prefabs and clones in the making.</summary>
        internal bool inScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool addToScene)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            if (addToScene)
            {
                Engine.EnterScene(this);
            }
        }

        public Transform transform
        {
            get
            {
                ThrowIfDestroyed();
                return tr;
            }
        }

        public GameObject gameObject => this;

        public string tag
        {
            get => tagValue;
            set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public int layer
        {
            get => layerValue;
            set
            {
                if (value < 0 || value > 31)
                {
                    Engine.ReportError(new UnityException("A game object can only be in one layer. The layer needs to be in the range [0...31]"));
                    return;
                }
                layerValue = value;
            }
        }

        public bool activeSelf => activeValue;

        /// <summary>Active itself and all its parents, and part of the scene (a prefab is never active in the hierarchy).</summary>
        public bool activeInHierarchy => inScene && !destroyed && ActiveChain;

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTransform)
                {
                    if (!t.go.activeValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (activeValue == value)
            {
                return;
            }
            activeValue = value;
            if (inScene)
            {
                Engine.RefreshTree(this);
            }
        }

        public bool CompareTag(string tag) => tagValue == tag;

        internal void ThrowIfDestroyed()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                throw new ArgumentException("AddComponent asking for invalid type");
            }
            if (componentType.IsAbstract || componentType == typeof(Transform))
            {
                Engine.ReportError(new UnityException("Cannot add component of type '" + componentType.Name + "' to '" + name + "'."));
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (inScene)
            {
                Engine.Register(component);
                if (component is MonoBehaviour behaviour)
                {
                    Engine.Sync(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            ThrowIfDestroyed();
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            ThrowIfDestroyed();
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component) && !component.destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            ThrowIfDestroyed();
            foreach (Component component in components)
            {
                if (component.GetType().Name == type && !component.destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            ThrowIfDestroyed();
            var result = new List<T>();
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            ThrowIfDestroyed();
            var result = new List<Component>();
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component) && !component.destroyed)
                {
                    result.Add(component);
                }
            }
            return result.ToArray();
        }

        /// <summary>Depth first, this object first; only active objects unless includeInactive.</summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            ThrowIfDestroyed();
            return FindInChildren<T>(this, includeInactive);
        }

        private static T FindInChildren<T>(GameObject gameObject, bool includeInactive)
        {
            if (!includeInactive && !gameObject.ActiveChain)
            {
                return default;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            foreach (Transform child in gameObject.tr.children)
            {
                T found = FindInChildren<T>(child.go, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            ThrowIfDestroyed();
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject gameObject, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !gameObject.ActiveChain)
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is T found && !component.destroyed)
                {
                    result.Add(found);
                }
            }
            foreach (Transform child in gameObject.tr.children)
            {
                CollectInChildren(child.go, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            ThrowIfDestroyed();
            for (Transform t = tr; t != null; t = t.parentTransform)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInParent<T>()
        {
            ThrowIfDestroyed();
            var result = new List<T>();
            for (Transform t = tr; t != null; t = t.parentTransform)
            {
                result.AddRange(t.go.GetComponents<T>());
            }
            return result.ToArray();
        }

        // ---- Messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            ThrowIfDestroyed();
            bool received = Engine.SendMessage(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Engine.ReportError(new UnityException("SendMessage " + methodName + " has no receiver!"));
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            ThrowIfDestroyed();
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Engine.ReportError(new UnityException("BroadcastMessage " + methodName + " has no receiver!"));
            }
        }

        private static bool Broadcast(GameObject gameObject, string methodName, object parameter)
        {
            if (!gameObject.activeInHierarchy)
            {
                return false;
            }
            bool received = Engine.SendMessage(gameObject, methodName, parameter);
            foreach (Transform child in gameObject.tr.children.ToArray())
            {
                received |= Broadcast(child.go, methodName, parameter);
            }
            return received;
        }

        // ---- Scene lookups ----

        /// <summary>An active scene object by name, or by a path such as "parent/child" ("/root/child" from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject candidate in Engine.objects)
            {
                if (candidate.destroyed || candidate.name != parts[parts.Length - 1] || !candidate.activeInHierarchy)
                {
                    continue;
                }
                if (MatchesPath(candidate, parts, fromRoot))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject candidate, string[] parts, bool fromRoot)
        {
            Transform t = candidate.tr;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.go.name != parts[i])
                {
                    return false;
                }
                t = t.parentTransform;
            }
            return !fromRoot || t == null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject candidate in Engine.objects)
            {
                if (!candidate.destroyed && candidate.tagValue == tag && candidate.activeInHierarchy)
                {
                    return candidate;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (GameObject candidate in Engine.objects)
            {
                if (!candidate.destroyed && candidate.tagValue == tag && candidate.activeInHierarchy)
                {
                    result.Add(candidate);
                }
            }
            return result.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
