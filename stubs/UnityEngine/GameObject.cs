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

        /// <summary>
        /// This stub names the object "GameObject", while Unity's parameterless constructor names
        /// it "New Game Object".
        /// </summary>
        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name) : this(name, true)
        {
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

        public string tag
        {
            get => tagValue;
            // Any non-empty string is accepted as a tag here, and null or empty becomes
            // "Untagged". Unity raises an error for a tag that is not defined in the project's tag
            // list.
            set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public int layer
        {
            get => layerValue;
            set
            {
                if (value < 0 || value > 31)
                {
                    Engine.ReportError(new UnityException("layer " + value + " is not one of 0 to 31"));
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

        internal void ThrowIfDestroyed()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("GameObject used after it was destroyed");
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
                throw new ArgumentException("not a component type: " + componentType);
            }
            if (componentType.IsAbstract || componentType == typeof(Transform))
            {
                Engine.ReportError(new UnityException(componentType.Name + " cannot be added to " + name));
                return null;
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

        // ---- Messages ----

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            ThrowIfDestroyed();
            // The options argument is ignored here. In Unity it decides whether a message that
            // finds no receiving method is reported as an error.
            Engine.SendMessage(this, methodName);
        }
    }

    public enum SendMessageOptions
    {
        /// <summary>
        /// Only DontRequireReceiver is declared here. Unity also has RequireReceiver, with the
        /// value 0.
        /// </summary>
        DontRequireReceiver = 1
    }
}
