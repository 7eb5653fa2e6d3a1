// A stand-in for the Unity engine: the frame loop that the host drives. It sends the messages (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines and Invoke timers, advances Time,
// loads scenes and destroys objects at the frame's end.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        // Seconds per frame: Time.deltaTime is this scaled by Time.timeScale.
        public static float step = 1f / 30f;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly HashSet<Component> enabledNow = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static List<AsyncOperation> pendingSceneOps = new List<AsyncOperation>();

        static partial void PhysicsStep();
        static partial void ParticleStep();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

        // ---- the host's API ----
        public static void Step()
        {
            // Game time moves by the fixed step each frame however long the frame really takes,
            // unlike Unity, which measures the real frame time.
            Time.Advance(step);
            LoadPendingScene();
            Action a;
            while (posted.TryDequeue(out a)) Guard(a);
            RunStarts();
            if (Time.timeScale > 0f)
            {
                // Runs exactly once per frame, unlike Unity, which calls FixedUpdate at fixed time
                // intervals and so zero, one or several times in a frame.
                Broadcast("FixedUpdate");
                ResumeCoroutines(Phase.Fixed);
                PhysicsStep();
            }
            Broadcast("Update");
            ResumeCoroutines(Phase.Update);
            RunInvokes();
            ParticleStep();
            Broadcast("LateUpdate");
            ResumeCoroutines(Phase.EndOfFrame);
            RunDestroyQueue();
        }
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }
        public static void Post(Action action) { posted.Enqueue(action); }
        public static void Reset()
        {
            // What the objects' OnDisable or OnDestroy make meanwhile (a singleton asked for again) goes too.
            while (sceneObjects.Any(go => go.transform.parentValue == null))
                foreach (GameObject go in sceneObjects.ToArray()) if (go.transform.parentValue == null) DestroyNow(go);
            sceneObjects.Clear(); pendingStart.Clear(); awoken.Clear(); started.Clear(); enabledNow.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingScene = null; pendingSceneOps.Clear();
            while (posted.TryDequeue(out _)) { }
            Time.ResetClock();
        }
        public static void ApplicationPause(bool paused) { BroadcastAll("OnApplicationPause", paused); }
        public static void ApplicationQuit() { BroadcastAll("OnApplicationQuit"); }
        public static void SendMessage(Component c, string methodName, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), methodName);
            if (m == null) return;
            int n = m.GetParameters().Length;
            if (n > 0 && (args == null || args.Length < n)) return;
            object result = Call(c, m, n == 0 ? null : args.Take(n).ToArray());
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, methodName);
        }

        // ---- objects ----
        internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.destroyed).ToArray(); }
        internal static void Register(GameObject go) { sceneObjects.Add(go); }
        internal static int RootIndex(Transform t) { return sceneObjects.Where(g => g.transform.parentValue == null).ToList().IndexOf(t.gameObject); }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            Awaken(c);
            if (IsEnabled(c)) Enable(c);
        }
        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabledValue; }

        static void Awaken(Component c)
        {
            if (!awoken.Add(c)) return;
            SendMessage(c, "Awake");
        }
        static void Enable(Component c)
        {
            if (c.destroyed || !enabledNow.Add(c)) return;
            SendMessage(c, "OnEnable");
            if (!started.Contains(c) && !pendingStart.Contains(c)) pendingStart.Add(c);
        }
        static void Disable(Component c)
        {
            if (!enabledNow.Remove(c)) return;
            SendMessage(c, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            var list = new List<GameObject>();
            Subtree(go, list, true);
            if (active)
            {
                foreach (GameObject g in list)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray()) { if (c.destroyed) continue; Awaken(c); if (IsEnabled(c) && g.activeInHierarchy) Enable(c); }
                }
            }
            else
            {
                foreach (GameObject g in list)
                    foreach (Component c in g.components.ToArray())
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb) StopCoroutine(mb, x => true);
                    }
            }
        }
        static void Subtree(GameObject go, List<GameObject> list, bool onlyActiveSelf)
        {
            list.Add(go);
            foreach (Transform c in go.transform.children.ToArray())
                if (!onlyActiveSelf || c.gameObject.activeSelfValue) Subtree(c.gameObject, list, onlyActiveSelf);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) { Awaken(b); Enable(b); } else Disable(b);
        }

        // Instantiate builds a clone as a template, then brings it into the scene here.
        internal static void BringIntoScene(GameObject root)
        {
            var list = new List<GameObject>();
            Subtree(root, list, false);
            foreach (GameObject g in list) { g.isAsset = false; Register(g); }
            if (root.activeInHierarchy) ActiveChanged(root, true);
        }

        internal static void ScheduleDestroy(Object obj) { ScheduleDestroy(obj, 0f); }
        internal static void ScheduleDestroy(Object obj, float at)
        {
            if (!destroyQueue.Any(p => ReferenceEquals(p.Key, obj))) destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }
        static void RunDestroyQueue()
        {
            foreach (var p in destroyQueue.ToArray())
                if (p.Value <= Time.time) { destroyQueue.Remove(p); DestroyNow(p.Key); }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var list = new List<GameObject>();
                Subtree(go, list, false);
                foreach (GameObject g in list) foreach (Component c in g.components.ToArray()) { Disable(c); if (c is MonoBehaviour mb) StopCoroutine(mb, x => true); }
                foreach (GameObject g in list) foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                foreach (GameObject g in list) { g.destroyed = true; sceneObjects.Remove(g); }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Disable(c);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb) { StopCoroutine(mb, x => true); invokes.RemoveAll(i => i.owner == mb); }
            if (awoken.Remove(c)) SendMessage(c, "OnDestroy");
            c.destroyed = true;
            started.Remove(c); pendingStart.Remove(c); enabledNow.Remove(c);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }
        static object Call(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (c.destroyed || !enabledNow.Contains(c) || !started.Add(c)) continue;
                    SendMessage(c, "Start");
                }
            }
        }
        static void Broadcast(string message)
        {
            foreach (Component c in enabledNow.ToArray())
            {
                if (c.destroyed || !started.Contains(c) || !enabledNow.Contains(c)) continue;
                if (FindMethod(c.GetType(), message) != null) SendMessage(c, message);
            }
        }
        static void BroadcastAll(string message, params object[] args)
        {
            foreach (GameObject g in SceneObjects()) foreach (Component c in g.components.ToArray()) SendMessage(c, message, args);
        }

        // ---- coroutines ----
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy && !owner.gameObject.isAsset)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }
        static void ResumeCoroutines(Phase phase)
        {
            currentPhase = phase;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready(phase)) Advance(c);
            currentPhase = Phase.Update;
        }
        static Phase currentPhase = Phase.Update;
        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.lastPhase = currentPhase;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.SetWait(y);
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.time > Time.time) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
                if (i.repeat > 0f && !i.owner.isActiveAndEnabled) continue;
                SendMessage(i.owner, i.method);
            }
        }

        // ---- scenes ----
        internal static void LoadPendingSceneNow() { LoadPendingScene(); }
        static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            if (pendingSceneOps.Any(o => !o.allowSceneActivation)) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in SceneObjects().ToArray())
                if (go.transform.parentValue == null && !go.dontDestroyOnLoad && !go.destroyed) DestroyNow(go);
            SceneManagement.SceneManager.Activate(name);
            foreach (AsyncOperation op in pendingSceneOps) op.Complete();
            pendingSceneOps.Clear();
        }
    }
}
