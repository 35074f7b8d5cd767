// Stand-in for the Unity engine (not Unity's code): the player loop that the host example and the
// tests drive. RunFrame() runs one frame: Time advances by a fixed step, Start runs before a
// script's first Update, then Update, coroutines, engine components, LateUpdate, end-of-frame
// coroutines and the destroys queued during the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> s_MessageCache = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by scripts' messages and coroutines: the engine logs them and
        /// goes on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Called at the end of Reset, so other parts of the stand-in clear their state.</summary>
        public static event Action OnReset;

        public static void RunFrame()
        {
            Time.Advance();
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Started || c.m_Destroyed || !c.m_EnabledCalled) continue;
                c.m_Started = true;
                SendMessage(c, "Start");
            }
            ForEachLive(c => SendMessage(c, "Update"));
            ForEachLive(c => { if (c is MonoBehaviour m) m.RunCoroutines(false); }, true);
            ForEachLive(c => c.EngineUpdate());
            ForEachLive(c => SendMessage(c, "LateUpdate"));
            ForEachLive(c => { if (c is MonoBehaviour m) m.RunCoroutines(true); }, true);
            ProcessDestroys();
            Input.EndFrame();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        /// <summary>Runs frames until the condition holds or maxFrames ran; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) RunFrame();
            return condition();
        }

        /// <summary>Calls the action on the components live when the phase starts (one woken or
        /// enabled during the phase waits for the next frame), skipping those gone meanwhile.</summary>
        private static void ForEachLive(Action<Component> action, bool includeDisabled = false)
        {
            var live = s_Components.FindAll(c => IsLive(c, includeDisabled));
            foreach (Component c in live)
                if (IsLive(c, includeDisabled)) action(c);
        }

        private static bool IsLive(Component c, bool includeDisabled)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return false;
            return includeDisabled || (c.m_EnabledCalled && c.m_Started);
        }

        /// <summary>Destroys every object and clears the engine's state (for tests and a new run).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            s_GameObjects.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            Exceptions.Clear();
            Debug.messages.Clear();
            Time.ResetTime();
            Input.ResetInput();
            OnReset?.Invoke();
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy) || go.IsAssetOrInAsset) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result;
        }

        internal static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            if (s_MessageCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    int n = m.GetParameters().Length;
                    if (argCount < 0 ? n <= 1 : n == argCount) { found = m; break; }
                }
            }
            s_MessageCache[key] = found;
            return found;
        }

        internal static void SendMessage(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour) && !(c is ScriptHost)) return;
            MethodInfo m = FindMessage(c.GetType(), name, args == null ? 0 : args.Length);
            if (m != null) Invoke(c, m, args == null || args.Length == 0 ? null : args);
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            if (args == null && m.GetParameters().Length == 1) args = new object[] { null };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException, target as Object); }
        }

        internal static void Report(Exception e, Object context)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, context);
        }

        internal static void QueueDestroy(Object o, float time)
        {
            foreach (var e in s_DestroyQueue) if (ReferenceEquals(e.Key, o)) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(o, time));
        }

        private static void ProcessDestroys()
        {
            var due = s_DestroyQueue.FindAll(e => e.Value <= Time.time);
            s_DestroyQueue.RemoveAll(e => e.Value <= Time.time);
            foreach (var e in due) DestroyNow(e.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (Component c in go.m_Components.ToArray()) c.Deactivate();
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
                go.transform.AttachTo(null);
                go.OnEngineDestroy();
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                c.Deactivate();
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else o.OnEngineDestroy();
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken) SendMessage(c, "OnDestroy");
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            s_Components.Remove(c);
            c.OnEngineDestroy();
        }
    }

    /// <summary>Marker for engine components (not MonoBehaviours) whose messages the engine sends
    /// by name too.</summary>
    internal interface ScriptHost { }
}
