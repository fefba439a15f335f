// Stand-in for the Unity engine: the object registry, script messages (Awake..OnDestroy), Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The script methods the engine calls on one MonoBehaviour type, found once by reflection
    /// (any visibility, most derived first) and compiled to delegates.
    /// </summary>
    internal sealed class ScriptMessages
    {
        private static readonly Dictionary<Type, ScriptMessages> s_cache = new Dictionary<Type, ScriptMessages>();

        /// <summary>
        /// Only these nine messages are ever sent here. A script's LateUpdate, FixedUpdate,
        /// OnTriggerExit2D or other Unity message methods are never called.
        /// </summary>
        public Action<MonoBehaviour> Awake;
        public Action<MonoBehaviour> OnEnable;
        public Action<MonoBehaviour> OnDisable;
        public Func<MonoBehaviour, IEnumerator> Start;
        public Action<MonoBehaviour> Update;
        public Action<MonoBehaviour> OnDestroy;
        public Action<MonoBehaviour> OnMouseDown;
        public Action<MonoBehaviour, Collider2D> OnTriggerEnter2D;
        public Action<MonoBehaviour, Collider2D> OnTriggerStay2D;

        public static ScriptMessages For(Type type)
        {
            if (!s_cache.TryGetValue(type, out ScriptMessages m))
            {
                m = new ScriptMessages();
                m.Awake = Compile<Action<MonoBehaviour>>(type, "Awake", false);
                m.OnEnable = Compile<Action<MonoBehaviour>>(type, "OnEnable", false);
                m.OnDisable = Compile<Action<MonoBehaviour>>(type, "OnDisable", false);
                m.Start = Compile<Func<MonoBehaviour, IEnumerator>>(type, "Start", false);
                m.Update = Compile<Action<MonoBehaviour>>(type, "Update", false);
                m.OnDestroy = Compile<Action<MonoBehaviour>>(type, "OnDestroy", false);
                m.OnMouseDown = Compile<Action<MonoBehaviour>>(type, "OnMouseDown", false);
                m.OnTriggerEnter2D = Compile<Action<MonoBehaviour, Collider2D>>(type, "OnTriggerEnter2D", true);
                m.OnTriggerStay2D = Compile<Action<MonoBehaviour, Collider2D>>(type, "OnTriggerStay2D", true);
                s_cache[type] = m;
            }
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                                null, parameters, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        private static D Compile<D>(Type type, string name, bool takesCollider) where D : Delegate
        {
            MethodInfo method = FindMethod(type, name, takesCollider ? new[] { typeof(Collider2D) } : Type.EmptyTypes);
            if (method == null || method.ContainsGenericParameters)
                return null;
            ParameterExpression self = Expression.Parameter(typeof(MonoBehaviour), "self");
            ParameterExpression other = Expression.Parameter(typeof(Collider2D), "other");
            Expression call = Expression.Call(Expression.Convert(self, method.DeclaringType), method,
                                              takesCollider ? new Expression[] { other } : new Expression[0]);
            if (typeof(D) == typeof(Func<MonoBehaviour, IEnumerator>))
            {
                // A void Start gives null; an IEnumerator Start gives the routine to run.
                call = typeof(IEnumerator).IsAssignableFrom(method.ReturnType)
                    ? (Expression)Expression.Convert(call, typeof(IEnumerator))
                    : Expression.Block(call, Expression.Constant(null, typeof(IEnumerator)));
            }
            return takesCollider
                ? Expression.Lambda<D>(call, self, other).Compile()
                : Expression.Lambda<D>(call, self).Compile();
        }
    }

    /// <summary>
    /// Engine state shared by the stand-in: live scene objects in creation order, the scripts and
    /// colliders to visit each frame, pending Starts and Destroys, and the scene builders.
    /// </summary>
    internal static class EngineCore
    {
        internal static int s_lastId;
        internal static int s_frame;
        internal static bool s_building;
        internal static string s_activeScene;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        private static readonly List<MonoBehaviour> s_updaters = new List<MonoBehaviour>();
        private static List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static List<GameObject> s_buildList;
        private static bool s_anyDestroyed;

        internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static string s_pendingScene;

        // ---- errors -------------------------------------------------------------------------

        /// <summary>
        /// An exception from a script method called by the engine is printed and the game goes on.
        /// </summary>
        internal static void ReportError(object source, string method, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            string type = source == null ? "?" : source.GetType().Name;
            // Only the innermost exception message is printed, flattened to one line; Unity logs
            // the exception type and its stack trace.
            Console.Out.WriteLine("[error] " + type + "." + method + ": " + OneLine(e.Message));
        }

        internal static string OneLine(string text)
        {
            return text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
        }

        private static void Send(MonoBehaviour mb, Action<MonoBehaviour> message, string name)
        {
            if (message == null)
                return;
            try
            {
                message(mb);
            }
            catch (Exception e)
            {
                ReportError(mb, name, e);
            }
        }

        internal static void Send(MonoBehaviour mb, Action<MonoBehaviour, Collider2D> message, string name, Collider2D other)
        {
            if (message == null)
                return;
            try
            {
                message(mb, other);
            }
            catch (Exception e)
            {
                ReportError(mb, name, e);
            }
        }

        internal static void SendMouseDown(MonoBehaviour mb)
        {
            Send(mb, mb.m_messages.OnMouseDown, "OnMouseDown");
        }

        // ---- registry -----------------------------------------------------------------------

        internal static void RegisterObject(GameObject go)
        {
            s_objects.Add(go);
            if (s_building)
                MarkPending(go);
        }

        /// <summary>
        /// Puts a component on an object without running any script message.
        /// </summary>
        internal static void Attach(GameObject go, Component component)
        {
            component.m_gameObject = go;
            go.m_components.Add(component);
            if (component is Collider2D collider)
                s_colliders.Add(collider);
            if (component is MonoBehaviour mb)
            {
                mb.m_messages = ScriptMessages.For(mb.GetType());
                if (mb.m_messages.Update != null)
                    s_updaters.Add(mb);
            }
        }

        /// <summary>
        /// AddComponent on an active object runs Awake and OnEnable at once (deferred while a scene
        /// is being built; on an inactive object, deferred until it is activated).
        /// </summary>
        internal static void ComponentAdded(Component component)
        {
            GameObject go = component.m_gameObject;
            if (!(component is MonoBehaviour mb) || go.m_isPrefab)
                return;
            if (s_building)
            {
                MarkPending(go);
                return;
            }
            if (go.activeInHierarchy)
                WakeAndEnable(mb);
        }

        private static void MarkPending(GameObject go)
        {
            if (go.m_pendingBuild || s_buildList == null)
                return;
            go.m_pendingBuild = true;
            s_buildList.Add(go);
        }

        private static void MarkPendingTree(GameObject go)
        {
            MarkPending(go);
            foreach (Transform child in go.m_transform.m_children)
                MarkPendingTree(child.m_gameObject);
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.m_isPrefab = true;
            s_objects.Remove(go);
            foreach (Component c in go.m_components)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.m_enabledState = false;
                    CoroutineRunner.StopAll(mb);
                }
            }
            foreach (Transform child in go.m_transform.m_children)
                MarkPrefab(child.m_gameObject);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
                go = c.m_gameObject;
            if (ReferenceEquals(go, null))
                return;
            // Calling this on a child object keeps its whole root here. Unity honours
            // DontDestroyOnLoad only for root objects, and for a child it logs a warning.
            Transform root = go.m_transform;
            while (root.m_parent != null)
                root = root.m_parent;
            root.m_gameObject.m_keepOnLoad = true;
        }

        // ---- activation ---------------------------------------------------------------------

        private static void WakeAndEnable(MonoBehaviour mb)
        {
            GameObject go = mb.m_gameObject;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, mb.m_messages.Awake, "Awake");
            }
            if (!mb.m_destroyed && mb.enabled && !mb.m_enabledState && go.activeInHierarchy)
                EnableScript(mb);
        }

        private static void EnableScript(MonoBehaviour mb)
        {
            mb.m_enabledState = true;
            Send(mb, mb.m_messages.OnEnable, "OnEnable");
            if (!mb.m_startCalled && !mb.m_startQueued)
            {
                mb.m_startQueued = true;
                s_startQueue.Add(mb);
            }
        }

        private static void DisableScript(MonoBehaviour mb)
        {
            mb.m_enabledState = false;
            Send(mb, mb.m_messages.OnDisable, "OnDisable");
        }

        /// <summary>
        /// Awake (first time) and OnEnable for the scripts of an object that is now active.
        /// </summary>
        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    WakeAndEnable(mb);
            }
        }

        /// <summary>
        /// OnDisable for the scripts of an object that is now inactive; its coroutines stop.
        /// </summary>
        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Collider2D collider)
                    collider.m_generation++;
                if (!(c is MonoBehaviour mb))
                    continue;
                if (go.activeInHierarchy)
                    return;
                if (mb.m_enabledState)
                    DisableScript(mb);
                CoroutineRunner.StopAll(mb);
            }
        }

        private static void Propagate(GameObject go, bool active)
        {
            if (active)
                Activate(go);
            else
                Deactivate(go);
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                    Propagate(child.m_gameObject, active);
            }
        }

        /// <summary>
        /// Called after SetActive or SetParent: runs the messages for every object whose
        /// activeInHierarchy changed.
        /// </summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.m_isPrefab || go.m_destroyed)
                return;
            if (s_building)
            {
                MarkPendingTree(go);
                return;
            }
            bool active = go.activeInHierarchy;
            if (active != wasActive)
                Propagate(go, active);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is Collider2D collider && !collider.enabled)
                collider.m_generation++;
            GameObject go = behaviour.m_gameObject;
            if (!(behaviour is MonoBehaviour mb) || ReferenceEquals(go, null) || go.m_isPrefab || mb.m_destroyed)
                return;
            if (s_building)
            {
                MarkPending(go);
                return;
            }
            if (!mb.m_awoken || !go.activeInHierarchy)
                return;
            if (mb.enabled && !mb.m_enabledState)
                EnableScript(mb);
            else if (!mb.enabled && mb.m_enabledState)
                DisableScript(mb);
        }

        // ---- frame phases -------------------------------------------------------------------

        /// <summary>
        /// Start for every script enabled since the last frame, before its first Update. A Start
        /// returning IEnumerator runs as a coroutine.
        /// </summary>
        internal static void RunStarts()
        {
            if (s_startQueue.Count == 0)
                return;
            List<MonoBehaviour> queue = s_startQueue;
            s_startQueue = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in queue)
            {
                mb.m_startQueued = false;
                if (mb.m_destroyed || mb.m_startCalled || !mb.m_enabledState)
                    continue;
                mb.m_startCalled = true;
                if (mb.m_messages.Start == null)
                    continue;
                IEnumerator routine = null;
                try
                {
                    routine = mb.m_messages.Start(mb);
                }
                catch (Exception e)
                {
                    ReportError(mb, "Start", e);
                }
                if (routine != null)
                    CoroutineRunner.Start(mb, routine, null, "Start");
            }
        }

        internal static void RunUpdates()
        {
            int count = s_updaters.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = s_updaters[i];
                if (!mb.m_destroyed && mb.m_startCalled && mb.m_enabledState)
                    Send(mb, mb.m_messages.Update, "Update");
            }
        }

        // ---- destroy ------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj)
        {
            // Destroying a Transform is ignored silently here; Unity also refuses it, but logs an
            // error.
            if (ReferenceEquals(obj, null) || obj.m_destroyed || obj is Transform)
                return;
            GameObject go = obj as GameObject ?? (obj as Component)?.m_gameObject;
            // An object marked as a prefab is skipped without a message; Unity refuses to destroy
            // assets and logs an error.
            if (!ReferenceEquals(go, null) && go.m_isPrefab)
                return;
            s_destroyQueue.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] items = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object obj in items)
                {
                    if (obj.m_destroyed)
                        continue;
                    if (obj is GameObject go)
                        DestroyTree(go);
                    else if (obj is Component c)
                        DestroyComponent(c);
                    else
                        obj.m_destroyed = true;
                    s_anyDestroyed = true;
                }
            }
            if (s_anyDestroyed)
            {
                s_anyDestroyed = false;
                s_objects.RemoveAll(o => o.m_destroyed);
                s_updaters.RemoveAll(o => o.m_destroyed);
                s_colliders.RemoveAll(o => o.m_destroyed);
                s_startQueue.RemoveAll(o => o.m_destroyed);
            }
        }

        private static void Collect(GameObject go, List<GameObject> nodes)
        {
            nodes.Add(go);
            foreach (Transform child in go.m_transform.m_children)
                Collect(child.m_gameObject, nodes);
        }

        /// <summary>
        /// OnDisable for the enabled scripts, then OnDestroy for those that had woken, over the
        /// object and its children; then they all count as destroyed.
        /// </summary>
        private static void DestroyTree(GameObject go)
        {
            List<GameObject> nodes = new List<GameObject>();
            Collect(go, nodes);
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_enabledState)
                        DisableScript(mb);
                }
            }
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineRunner.StopAll(mb);
                        if (mb.m_awoken)
                            Send(mb, mb.m_messages.OnDestroy, "OnDestroy");
                    }
                }
            }
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.m_components)
                {
                    c.m_destroyed = true;
                    if (c is MonoBehaviour mb)
                        CoroutineRunner.StopAll(mb);
                }
                node.m_destroyed = true;
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null)
            {
                parent.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_enabledState)
                    DisableScript(mb);
                CoroutineRunner.StopAll(mb);
                if (mb.m_awoken)
                    Send(mb, mb.m_messages.OnDestroy, "OnDestroy");
                CoroutineRunner.StopAll(mb);
            }
            if (c is Collider2D collider)
                collider.m_generation++;
            c.m_gameObject.m_components.Remove(c);
            c.m_destroyed = true;
        }

        // ---- scenes -------------------------------------------------------------------------

        internal static void RequestScene(string name)
        {
            if (!s_scenes.ContainsKey(name))
            {
                Console.Out.WriteLine("[log] Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pendingScene = name;
        }

        internal static void LoadPendingScene()
        {
            if (s_pendingScene == null)
                return;
            string name = s_pendingScene;
            s_pendingScene = null;
            List<GameObject> roots = s_objects.FindAll(o => !o.m_destroyed && o.m_transform.m_parent == null && !o.m_keepOnLoad);
            foreach (GameObject root in roots)
            {
                if (!root.m_destroyed)
                    DestroyTree(root);
            }
            s_anyDestroyed = true;
            ProcessDestroys();
            Build(name);
        }

        /// <summary>
        /// Runs the scene's builder with script messages held back, then Awake and OnEnable for
        /// every active built object in creation order.
        /// </summary>
        internal static void Build(string name)
        {
            if (!s_scenes.TryGetValue(name, out Action builder))
                throw new InvalidOperationException("No scene registered as '" + name + "'.");
            s_activeScene = name;
            s_buildList = new List<GameObject>();
            s_building = true;
            try
            {
                builder();
            }
            finally
            {
                s_building = false;
            }
            List<GameObject> built = s_buildList;
            s_buildList = null;
            foreach (GameObject go in built)
                go.m_pendingBuild = false;
            foreach (GameObject go in built)
            {
                if (!go.m_destroyed && go.activeInHierarchy)
                    Activate(go);
            }
        }

        /// <summary>
        /// Script messages for freshly instantiated objects (held back while building).
        /// </summary>
        internal static void ClonesReady(List<GameObject> nodes)
        {
            foreach (GameObject go in nodes)
            {
                if (s_building)
                    MarkPending(go);
                else if (!go.m_destroyed && go.activeInHierarchy)
                    Activate(go);
            }
        }
    }
}
