// Stand-in for the Unity engine: the frame loop the host drives (Engine), Time, and the calls into scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Not Unity API: the host's handle on the stand-in. The host builds its scene with plain
    /// GameObjects, then calls Step once per frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        private static readonly List<(Object target, double due)> pendingDestroys = new List<(Object, double)>();
        private static readonly HashSet<string> printedErrors = new HashSet<string>();
        private static bool dirty;
        private static bool stepping;

        /// <summary>Every exception thrown by a script call (and every error Unity would log), in order.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested => Application.quitRequested;

        /// <summary>The live scene GameObjects (active or not), in creation order.</summary>
        public static GameObject[] Objects
        {
            get
            {
                Compact();
                return objects.FindAll(o => !o.destroyed).ToArray();
            }
        }

        /// <summary>
        /// One frame: input edges, Time, Start for new behaviours, Update, coroutines, LateUpdate,
        /// the physics step (movement, then trigger enter/stay/exit), then the pending destroys,
        /// then Time.frameCount++.
        /// </summary>
        public static void Step(float dt = 1f / 60f)
        {
            if (stepping)
            {
                throw new InvalidOperationException("Engine.Step was called from inside a frame.");
            }
            stepping = true;
            try
            {
                Compact();
                Input.BeginFrame();
                Time.BeginFrame(dt);

                // Behaviours created during this frame wait for the next one, as in Unity.
                MonoBehaviour[] snapshot = behaviours.ToArray();
                foreach (MonoBehaviour behaviour in snapshot)
                {
                    if (!behaviour.started && behaviour.onEnabled && !behaviour.destroyed)
                    {
                        behaviour.started = true;
                        object result = Call(behaviour, Methods(behaviour).Start, null);
                        if (result is IEnumerator routine && behaviour.go.activeInHierarchy)
                        {
                            Scheduler.Start(behaviour, routine);
                        }
                    }
                }
                RunPhase(snapshot, m => m.Update);
                Scheduler.Advance();
                RunPhase(snapshot, m => m.LateUpdate);
                // Physics runs once per frame here, with deltaTime and after LateUpdate, so
                // trigger messages reach scripts after this frame's Update; Unity instead steps
                // physics on its fixed timestep, zero or more times per frame and before Update,
                // right after FixedUpdate.
                Physics2D.Simulate(Time.deltaTime);
                ProcessDestroys();
                Time.frameCount++;
                Compact();
            }
            finally
            {
                stepping = false;
            }
        }

        /// <summary>
        /// Forgets the whole scene (no callbacks), pending destroys, coroutines, input, Time, the
        /// physics settings, the prefab cache, the quit flag and Errors.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects)
            {
                MarkDestroyed(gameObject);
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            cameras.Clear();
            pendingDestroys.Clear();
            Scheduler.Reset();
            Physics2D.ResetState();
            Input.ResetAll();
            Time.ResetState();
            Resources.ResetState();
            Application.ResetState();
            Screen.ResetState();
            Errors.Clear();
            printedErrors.Clear();
            dirty = false;
            stepping = false;
        }

        /// <summary>Records an error as Unity's console would show it; each distinct message is printed once.</summary>
        public static void ReportError(Exception error)
        {
            if (error is TargetInvocationException wrapped && wrapped.InnerException != null)
            {
                error = wrapped.InnerException;
            }
            Errors.Add(error);
            if (printedErrors.Add(error.GetType().FullName + ": " + error.Message))
            {
                Console.Error.WriteLine(error);
            }
        }

        // ---- Scene membership ----

        /// <summary>Adds a new hierarchy to the scene, then runs Awake and OnEnable where active.</summary>
        internal static void EnterScene(GameObject root)
        {
            AddToScene(root);
            RefreshTree(root);
        }

        private static void AddToScene(GameObject gameObject)
        {
            gameObject.inScene = true;
            objects.Add(gameObject);
            foreach (Component component in gameObject.components)
            {
                Register(component);
            }
            foreach (Transform child in gameObject.tr.children)
            {
                AddToScene(child.go);
            }
        }

        internal static void Register(Component component)
        {
            switch (component)
            {
                case MonoBehaviour behaviour:
                    behaviours.Add(behaviour);
                    break;
                case Collider2D collider:
                    colliders.Add(collider);
                    break;
                case Rigidbody2D body:
                    bodies.Add(body);
                    break;
                case Camera camera:
                    cameras.Add(camera);
                    break;
            }
        }

        /// <summary>Brings every script in the hierarchy in line with its active/enabled state.</summary>
        internal static void RefreshTree(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Sync(behaviour);
                }
            }
            foreach (Transform child in gameObject.tr.children.ToArray())
            {
                RefreshTree(child.go);
            }
        }

        /// <summary>
        /// Awake the first time the object is active; OnEnable/OnDisable when "active and enabled"
        /// changes; coroutines stop while the object is inactive.
        /// </summary>
        internal static void Sync(MonoBehaviour behaviour)
        {
            GameObject gameObject = behaviour.go;
            if (behaviour.destroyed || gameObject == null || !gameObject.inScene || gameObject.destroyed)
            {
                return;
            }
            if (!behaviour.awoken && gameObject.activeInHierarchy)
            {
                behaviour.awoken = true;
                Call(behaviour, Methods(behaviour).Awake, null);
            }
            if (behaviour.destroyed)
            {
                return;
            }
            bool active = gameObject.activeInHierarchy;
            bool on = active && behaviour.enabledValue;
            if (on && !behaviour.onEnabled)
            {
                behaviour.onEnabled = true;
                Call(behaviour, Methods(behaviour).OnEnable, null);
            }
            else if (!on && behaviour.onEnabled)
            {
                behaviour.onEnabled = false;
                Call(behaviour, Methods(behaviour).OnDisable, null);
            }
            if (!gameObject.activeInHierarchy)
            {
                Scheduler.StopAll(behaviour);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target.isAsset)
            {
                ReportError(new UnityException("an asset is not destroyed: " + target.name));
                return;
            }
            if (target is Transform)
            {
                ReportError(new UnityException("a Transform goes only with its object"));
                return;
            }
            if (delay <= 0f)
            {
                if (target.destroyPending)
                {
                    return;
                }
                target.destroyPending = true;
            }
            pendingDestroys.Add((target, Time.timeD + Math.Max(0f, delay)));
        }

        private static void ProcessDestroys()
        {
            double now = Time.timeD + 1e-6;
            for (int round = 0; round < 100 && pendingDestroys.Count > 0; round++)
            {
                var due = new List<Object>();
                pendingDestroys.RemoveAll(p =>
                {
                    if (p.due <= now)
                    {
                        due.Add(p.target);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object target in due)
                {
                    DestroyNow(target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target) || target.dying)
            {
                return;
            }
            switch (target)
            {
                case GameObject gameObject:
                    DestroyGameObject(gameObject);
                    break;
                case Transform _:
                    ReportError(new UnityException("a Transform goes only with its object"));
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject gameObject)
        {
            MarkDying(gameObject);
            if (gameObject.inScene)
            {
                Physics2D.RemoveColliders(gameObject);
                DestroyCallbacks(gameObject);
            }
            gameObject.tr.SetParentRaw(null);
            MarkDestroyed(gameObject);
            dirty = true;
        }

        private static void MarkDying(GameObject gameObject)
        {
            gameObject.dying = true;
            foreach (Component component in gameObject.components)
            {
                component.dying = true;
            }
            foreach (Transform child in gameObject.tr.children)
            {
                MarkDying(child.go);
            }
        }

        private static void DestroyCallbacks(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    EndBehaviour(behaviour);
                }
            }
            foreach (Transform child in gameObject.tr.children.ToArray())
            {
                DestroyCallbacks(child.go);
            }
        }

        private static void EndBehaviour(MonoBehaviour behaviour)
        {
            if (behaviour.onEnabled)
            {
                behaviour.onEnabled = false;
                Call(behaviour, Methods(behaviour).OnDisable, null);
            }
            if (behaviour.awoken)
            {
                behaviour.awoken = false;
                Call(behaviour, Methods(behaviour).OnDestroy, null);
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour)
                {
                    Scheduler.StopEverything(behaviour);
                }
            }
            foreach (Transform child in gameObject.tr.children)
            {
                MarkDestroyed(child.go);
            }
        }

        private static void DestroyComponent(Component component)
        {
            component.dying = true;
            GameObject gameObject = component.go;
            if (gameObject != null && gameObject.inScene)
            {
                if (component is Collider2D collider)
                {
                    Physics2D.RemoveCollider(collider);
                }
                if (component is MonoBehaviour behaviour)
                {
                    EndBehaviour(behaviour);
                }
            }
            gameObject?.components.Remove(component);
            component.destroyed = true;
            if (component is MonoBehaviour script)
            {
                Scheduler.StopEverything(script);
            }
            dirty = true;
        }

        private static void Compact()
        {
            if (!dirty)
            {
                return;
            }
            dirty = false;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }

        // ---- Lookups ----

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.destroyed || (!includeInactive && !gameObject.activeInHierarchy))
                {
                    continue;
                }
                if (wantsGameObject)
                {
                    yield return gameObject;
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (type.IsInstanceOfType(component) && !component.destroyed)
                    {
                        yield return component;
                    }
                }
            }
        }

        // ---- Calls into scripts ----

        private static readonly Dictionary<Type, ScriptMethods> methodCache = new Dictionary<Type, ScriptMethods>();
        private static readonly Dictionary<(Type, string), MethodInfo> namedCache = new Dictionary<(Type, string), MethodInfo>();

        internal static ScriptMethods Methods(MonoBehaviour behaviour)
        {
            if (behaviour.methods != null)
            {
                return behaviour.methods;
            }
            Type type = behaviour.GetType();
            if (!methodCache.TryGetValue(type, out ScriptMethods methods))
            {
                methods = new ScriptMethods(type);
                methodCache[type] = methods;
            }
            behaviour.methods = methods;
            return methods;
        }

        private static void RunPhase(MonoBehaviour[] snapshot, Func<ScriptMethods, MethodInfo> select)
        {
            foreach (MonoBehaviour behaviour in snapshot)
            {
                if (behaviour.started && behaviour.onEnabled && !behaviour.destroyed)
                {
                    MethodInfo method = select(Methods(behaviour));
                    if (method != null)
                    {
                        Call(behaviour, method, null);
                    }
                }
            }
        }

        /// <summary>Calls a script method; an exception is reported and swallowed, as Unity logs and goes on.</summary>
        internal static object Call(MonoBehaviour behaviour, MethodInfo method, object[] arguments)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception error)
            {
                ReportError(error);
                return null;
            }
        }

        /// <summary>
        /// A name that no script on the object defines is skipped silently here, whereas Unity's
        /// SendMessage, with its default SendMessageOptions.RequireReceiver, logs an error when
        /// nothing receives the message.
        /// </summary>
        internal static void SendMessage(GameObject gameObject, string methodName)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    MethodInfo method = FindNamed(behaviour.GetType(), methodName);
                    if (method != null)
                    {
                        Call(behaviour, method, Arguments(method));
                    }
                }
            }
        }

        // a receiver that takes an argument gets its type's default, as no value is sent
        private static object[] Arguments(MethodInfo method)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0)
            {
                return null;
            }
            Type parameterType = parameters[0].ParameterType;
            return new[] { parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null };
        }

        private static MethodInfo FindNamed(Type type, string methodName)
        {
            if (namedCache.TryGetValue((type, methodName), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = ScriptMethods.Find(type, methodName, null, true);
            namedCache[(type, methodName)] = found;
            return found;
        }

        /// <summary>Delivers a trigger message to every script of the object (enabled or not), as Unity does.</summary>
        internal static void SendTrigger(GameObject gameObject, Func<ScriptMethods, MethodInfo> select, Collider2D other)
        {
            if (gameObject == null || gameObject.destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    MethodInfo method = select(Methods(behaviour));
                    if (method != null)
                    {
                        Call(behaviour, method, method.GetParameters().Length == 0 ? null : new object[] { other });
                    }
                }
            }
        }
    }

    /// <summary>The Unity messages of one script type, found by name whatever their access, base classes included.</summary>
    internal sealed class ScriptMethods
    {
        public readonly MethodInfo Awake;
        public readonly MethodInfo OnEnable;
        public readonly MethodInfo Start;
        public readonly MethodInfo Update;
        public readonly MethodInfo LateUpdate;
        public readonly MethodInfo OnDisable;
        public readonly MethodInfo OnDestroy;
        public readonly MethodInfo OnTriggerEnter2D;
        public readonly MethodInfo OnTriggerStay2D;
        public readonly MethodInfo OnTriggerExit2D;

        /// <summary>
        /// Only these ten messages are looked up for the frame loop, so the loop never calls
        /// FixedUpdate or collision messages such as OnCollisionEnter2D, which Unity does call on
        /// scripts.
        /// </summary>
        public ScriptMethods(Type type)
        {
            Awake = Find(type, "Awake", null, false);
            OnEnable = Find(type, "OnEnable", null, false);
            Start = Find(type, "Start", null, false);
            Update = Find(type, "Update", null, false);
            LateUpdate = Find(type, "LateUpdate", null, false);
            OnDisable = Find(type, "OnDisable", null, false);
            OnDestroy = Find(type, "OnDestroy", null, false);
            OnTriggerEnter2D = Find(type, "OnTriggerEnter2D", typeof(Collider2D), true);
            OnTriggerStay2D = Find(type, "OnTriggerStay2D", typeof(Collider2D), true);
            OnTriggerExit2D = Find(type, "OnTriggerExit2D", typeof(Collider2D), true);
        }

        /// <summary>
        /// The most derived instance method of that name taking no parameter, or (when argument is
        /// given or any is true) one parameter that accepts the argument type.
        /// </summary>
        internal static MethodInfo Find(Type type, string name, Type argument, bool optionalArgument)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo withoutArgument = null;
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 1 && (argument != null || optionalArgument)
                        && (argument == null || parameters[0].ParameterType.IsAssignableFrom(argument)))
                    {
                        return method;
                    }
                    if (parameters.Length == 0 && (argument == null || optionalArgument))
                    {
                        withoutArgument = method;
                    }
                }
                if (withoutArgument != null)
                {
                    return withoutArgument;
                }
            }
            return null;
        }
    }

    public static class Time
    {
        internal static double timeD;

        /// <summary>The length of the current frame.</summary>
        public static float deltaTime { get; private set; }
        public static float time => (float)timeD;
        public static int frameCount { get; internal set; }

        /// <summary>
        /// dt becomes deltaTime as given: no Time.timeScale applies and no Time.maximumDeltaTime
        /// cap exists here, while Unity scales deltaTime by timeScale and clamps it to
        /// maximumDeltaTime.
        /// </summary>
        internal static void BeginFrame(float dt)
        {
            deltaTime = dt;
            timeD += deltaTime;
        }

        internal static void ResetState()
        {
            timeD = 0.0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
