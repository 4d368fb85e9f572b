// Stand-in for the Unity player loop (engine host): the host drives simulated frames through it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        }

        class State { public bool Awoken, Enabled, Started; }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<Component, State> s_States = new Dictionary<Component, State>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> s_Posted = new List<Action>();
        static float s_FixedAccumulator;
        internal static readonly Stopwatch s_RealTime = Stopwatch.StartNew();

        /// <summary>Set by Application.Quit; the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Simulated length of one frame in seconds.</summary>
        public static float FrameTime = 1f / 60f;

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_Objects.Where(go => !go.m_Destroyed && !go.m_IsAsset).ToList();
        }

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void Post(Action action) { s_Posted.Add(action); }

        static Messages MessagesOf(Type type)
        {
            if (!s_Messages.TryGetValue(type, out var m))
            {
                m = new Messages();
                foreach (var f in typeof(Messages).GetFields())
                    f.SetValue(m, FindMethod(type, f.Name));
                s_Messages[type] = m;
            }
            return m;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                var mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) return mi;
            }
            return null;
        }

        static State StateOf(Component c)
        {
            if (!s_States.TryGetValue(c, out var s)) s_States[c] = s = new State();
            return s;
        }

        static object Call(Component c, MethodInfo mi)
        {
            if (mi == null) return null;
            try { return mi.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        internal static void SendMessage(Component c, string name) { Call(c, FindMethod(c.GetType(), name)); }

        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.m_Enabled; }

        /// <summary>Awake (once) and OnEnable for a component whose object is active.</summary>
        internal static void Wake(Component c)
        {
            if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
            var s = StateOf(c);
            var m = MessagesOf(c.GetType());
            if (!s.Awoken)
            {
                s.Awoken = true;
                Call(c, m.Awake);
            }
            if (!s.Enabled && IsEnabled(c) && !c.m_Destroyed && c.gameObject.activeInHierarchy)
            {
                s.Enabled = true;
                Call(c, m.OnEnable);
            }
        }

        static void Sleep(Component c)
        {
            var s = StateOf(c);
            if (!s.Enabled) return;
            s.Enabled = false;
            // Coroutines are stopped here even when only the behaviour's enabled flag is cleared.
            // In Unity, disabling a behaviour lets its coroutines keep running; they stop only
            // when the object is deactivated or destroyed.
            if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            Call(c, MessagesOf(c.GetType()).OnDisable);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.m_Enabled) Wake(b);
            else Sleep(b);
        }

        internal static void OnActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var t in Hierarchy(go.transform))
            {
                foreach (var c in t.gameObject.m_Components.ToArray())
                {
                    if (now) Wake(c);
                    else Sleep(c);
                }
            }
        }

        static IEnumerable<Transform> Hierarchy(Transform root)
        {
            yield return root;
            foreach (var child in root.m_Children.ToArray())
                foreach (var t in Hierarchy(child)) yield return t;
        }

        internal static void StartCoroutine(Coroutine co)
        {
            if (!co.m_Owner.isActiveAndEnabled)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + co.m_Owner.name + "' is inactive!");
                co.m_Finished = true;
                return;
            }
            s_Coroutines.Add(co);
            co.Step();
        }

        internal static void StopCoroutines(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner && (routine == null || co.m_Routine == routine)) co.m_Finished = true;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in Hierarchy(go.transform).Reverse())
                {
                    foreach (var c in t.gameObject.m_Components.ToArray())
                    {
                        Sleep(c);
                        if (StateOf(c).Awoken) Call(c, MessagesOf(c.GetType()).OnDestroy);
                        c.m_Destroyed = true;
                        s_States.Remove(c);
                    }
                    t.gameObject.m_Destroyed = true;
                    s_Objects.Remove(t.gameObject);
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Here, destroying a Transform destroys its whole GameObject. Unity refuses to
                // destroy a Transform component and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Sleep(c);
                if (StateOf(c).Awoken) Call(c, MessagesOf(c.GetType()).OnDestroy);
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                s_States.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components)
                        if (c is Behaviour b && b.m_Enabled) list.Add(b);
            return list;
        }

        static void Each(List<Behaviour> list, Func<Messages, MethodInfo> pick)
        {
            foreach (var b in list)
            {
                if (b.m_Destroyed || !b.isActiveAndEnabled) continue;
                var s = StateOf(b);
                if (!s.Started) continue;
                Call(b, pick(MessagesOf(b.GetType())));
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Finished || co.m_Owner.m_Destroyed || !co.m_Owner.isActiveAndEnabled) { co.m_Finished = true; continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
            s_Coroutines.RemoveAll(co => co.m_Finished);
        }

        /// <summary>Runs one simulated frame: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void RunFrame()
        {
            var posted = s_Posted.ToArray();
            s_Posted.Clear();
            foreach (var a in posted)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }

            var live = LiveBehaviours();
            foreach (var b in live)
            {
                var s = StateOf(b);
                if (s.Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                s.Started = true;
                if (Call(b, MessagesOf(b.GetType()).Start) is System.Collections.IEnumerator routine && b is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }

            s_FixedAccumulator += Time.deltaTime;
            // Every accumulated fixed step runs, however long the frame was. Unity caps the
            // catch-up through Time.maximumDeltaTime.
            while (s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Each(live, m => m.FixedUpdate);
            }
            Each(live, m => m.Update);
            RunCoroutines(false);
            Each(live, m => m.LateUpdate);
            RunCoroutines(true);

            foreach (var kv in s_PendingDestroy.ToArray())
            {
                if (kv.Value > Time.time + 1e-5f) continue;
                s_PendingDestroy.Remove(kv);
                DestroyNow(kv.Key);
            }

            Time.s_FrameCount++;
            Time.s_Time += Time.deltaTime;
        }

        /// <summary>True while a coroutine waits on an unfinished AsyncOperation (real I/O).</summary>
        public static bool WaitingOnIO { get { return s_Coroutines.Any(co => !co.m_Finished && co.WaitsOnIO); } }

        /// <summary>Runs frames for the given simulated time, waiting in real time while I/O is pending.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f && !QuitRequested)
            {
                WaitForIO(50);
                RunFrame();
            }
        }

        /// <summary>Runs frames until no I/O is pending and nothing was posted, then a few frames more.</summary>
        public static void RunUntilIdle(float maxRealSeconds = 20f)
        {
            var watch = Stopwatch.StartNew();
            int quiet = 0;
            while (quiet < 3 && watch.Elapsed.TotalSeconds < maxRealSeconds && !QuitRequested)
            {
                bool busy = WaitingOnIO || s_Posted.Count > 0;
                WaitForIO(50);
                RunFrame();
                quiet = busy ? 0 : quiet + 1;
            }
        }

        static void WaitForIO(int maxMilliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (WaitingOnIO && !s_Coroutines.Any(co => !co.m_Finished && co.m_Wait is AsyncOperation op && op.isDone)
                   && watch.ElapsedMilliseconds < maxMilliseconds)
                Thread.Sleep(1);
        }

        /// <summary>Drops every scene object, coroutine and pending call (a new, empty scene).</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_States.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Posted.Clear();
            s_FixedAccumulator = 0f;
            Time.s_Time = 0f;
            Time.s_FrameCount = 0;
            QuitRequested = false;
            Resources.s_Assets.Clear();
        }
    }
}
