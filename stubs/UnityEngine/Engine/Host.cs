// Stand-in for the engine host: it owns the scene's objects, sends the messages by name (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines and
// invokes, defers Destroy to the frame's end, loads scenes from builders that the host program
// registers, clones objects for Instantiate, and runs the frame loop under a one-thread
// TaskScheduler so that task continuations started by game code come back into the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Host
    {
        public static float FixedStep = 0.02f;
        public static string PersistentDataPath;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> Logs = new List<string>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, List<GameObject>> prefabs = new Dictionary<string, List<GameObject>>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> deferred;
        static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static string activeScene = "";
        static readonly LoopScheduler scheduler = new LoopScheduler();

        public static void Log(string text)
        {
            Logs.Add(text);
            Console.WriteLine(text);
        }

        // ---- host side ----
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g, false);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            scenes.Clear(); prefabs.Clear(); axes.Clear(); Errors.Clear(); Logs.Clear();
            pendingScene = null; pendingOperation = null; activeScene = ""; deferred = null;
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = FixedStep;
            Physics.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            Application.OpenedUrls.Clear();
            ResetInput();
            ResetPlugins();
        }
        static partial void ResetInput();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string folder, GameObject prefab)
        {
            if (!prefabs.TryGetValue(folder, out var list)) prefabs[folder] = list = new List<GameObject>();
            list.Add(prefab);
        }
        internal static GameObject[] Prefabs(string folder) => prefabs.TryGetValue(folder, out var l) ? l.ToArray() : new GameObject[0];

        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            MarkAsset(go);
            return go;
        }
        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Component c in go.components) if (c is MonoBehaviour m) behaviours.Remove(m);
            foreach (Transform t in go.transform.children) MarkAsset(t.gameObject);
        }

        public static void SetAxis(string name, float value) => axes[name] = value;
        internal static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        /// <summary>Runs host-side code (a click, a test's call) as the engine would: inside the loop's scheduler.</summary>
        public static void Run(Action action)
        {
            var t = new Task(action);
            t.RunSynchronously(scheduler);
            if (t.Exception != null) throw t.Exception.InnerException;
        }

        public static void LoadScene(string name)
        {
            Run(() => BuildScene(name));
            RunFrame();
        }

        public static void RunFrame()
        {
            Run(Frame);
            scheduler.Drain();
        }
        public static void RunSeconds(float seconds)
        {
            int n = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < n; i++) RunFrame();
        }
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds; t += FixedStep)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        static void Frame()
        {
            // Every frame lasts exactly FixedStep times timeScale. This differs from Unity, where
            // frame time varies and is measured from real time.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            StartAll();
            // In this stub, FixedUpdate and the physics step run exactly once per frame, even when
            // timeScale is zero. Unity instead runs them zero or more times per frame to keep pace
            // with the fixed timestep, and not at all while time is stopped.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            StepCoroutines();
            StepInvokes();
            Each("LateUpdate");
            if (pendingOperation != null) pendingOperation.Step();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                BuildScene(s);
            }
        }

        static void StartAll()
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.started && m.awoken && m.isActiveAndEnabled)
                {
                    m.started = true;
                    // A Start that returns IEnumerator is only invoked here. Calling an iterator
                    // method only creates the enumerator, so its body never runs. Unity, by
                    // contrast, runs such a Start as a coroutine.
                    SendMessage(m, "Start");
                }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (m.started && m.isActiveAndEnabled) SendMessage(m, message);
        }

        // ---- registry and messages ----
        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToArray();

        internal static void Added(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            if (c is MonoBehaviour m) behaviours.Add(m);
            if (deferred != null) { deferred.Add(c); return; }
            if (go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || c.destroyed) return;
            if (!m.awoken)
            {
                m.awoken = true;
                SendMessage(m, "Awake");
            }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) SendMessage(m, "OnEnable");
        }

        internal static Dictionary<GameObject, bool> ActiveStates(GameObject root)
        {
            var d = new Dictionary<GameObject, bool>();
            void Walk(GameObject g) { d[g] = g.activeInHierarchy; foreach (Transform t in g.transform.children) Walk(t.gameObject); }
            Walk(root);
            return d;
        }

        internal static void ActiveChanged(Dictionary<GameObject, bool> before)
        {
            foreach (var kv in before)
            {
                GameObject g = kv.Key;
                if (g.isAsset || g.destroyed) continue;
                bool now = g.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour m)) continue;
                    if (deferred != null && deferred.Contains(c)) continue;
                    if (now) Wake(m);
                    else
                    {
                        StopCoroutines(m, x => true);
                        if (m.awoken && m.enabled) SendMessage(m, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour m) || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (deferred != null && deferred.Contains(b)) return;
            if (m.enabled) Wake(m);
            else if (m.awoken) SendMessage(m, "OnDisable");
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methodCache.TryGetValue((type, name + argc), out MethodInfo mi)) return mi;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (mi != null) break;
            }
            return methodCache[(type, name + argc)] = mi;
        }


        /// <summary>Calls a (possibly private) method by name, as the engine sends its messages; errors are logged, as the engine does.</summary>
        public static object SendMessage(Component c, string method, params object[] args)
        {
            MethodInfo mi = FindMethod(c.GetType(), method, args.Length);
            if (mi == null) return null;
            try { return mi.Invoke(c, args); }
            catch (TargetInvocationException e) { ReportError(e.InnerException, c); return null; }
        }

        internal static void ReportError(Exception e, Object context)
        {
            Errors.Add(e);
            Log("Exception in " + context + ": " + e);
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= c.resumeAt - 1e-4f;
                case AsyncOperation op: return op.isDone;
                case Coroutine inner: return inner.done;
                // Any other yielded value resumes at the next frame's coroutine step, after
                // Update. In Unity, WaitForEndOfFrame resumes at the end of the current frame, and
                // WaitForFixedUpdate resumes after the next physics step.
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { ReportError(ex, c.owner); more = false; c.stack.Clear(); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add((owner, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            invokes.Any(i => i.owner == (object)owner && i.method == method);

        static void StepInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-4f || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.repeat >= 0) invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.repeat, FixedStep), inv.repeat));
                if (inv.owner.isActiveAndEnabled || inv.repeat < 0) SendMessage(inv.owner, inv.method);
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj) => DestroyNow(obj, true);
        static void DestroyNow(Object obj, bool messages)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject, messages);
                bool wasActive = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, messages && wasActive && !go.isAsset);
                go.transform.parentRef?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject in this stub. Unity refuses
                // to destroy a Transform component: it logs an error and leaves the object in
                // place.
                if (c is Transform) { DestroyNow(c.gameObject, messages); return; }
                DestroyComponent(c, messages && c.gameObject.activeInHierarchy && !c.gameObject.isAsset);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool messages)
        {
            if (c is MonoBehaviour m)
            {
                if (messages && m.awoken && m.enabled) SendMessage(m, "OnDisable");
                if (messages && m.awoken) SendMessage(m, "OnDestroy");
                StopCoroutines(m, x => true);
                CancelInvoke(m, null);
                behaviours.Remove(m);
            }
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static void RequestScene(string name, AsyncOperation op)
        {
            // An unknown scene name throws here. Unity's SceneManager logs an error and loads
            // nothing.
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            if (op == null) pendingScene = name;
            else { op.sceneName = name; pendingOperation = op; }
        }

        internal static void CompleteOperation(AsyncOperation op)
        {
            pendingOperation = null;
            BuildScene(op.sceneName);
        }

        static void BuildScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null && !g.dontDestroy && !g.destroyed) DestroyNow(g);
            destroyQueue.RemoveAll(d => Object.IsNull(d.obj));
            activeScene = name;
            Log("[scene] " + name + " loaded");
            Deferred(build);
        }

        /// <summary>Builds objects as a scene or a clone is loaded: every field is set before Awake and OnEnable.</summary>
        public static void Deferred(Action build)
        {
            bool outer = deferred == null;
            if (outer) deferred = new List<Component>();
            try { build(); }
            finally
            {
                if (outer)
                {
                    List<Component> list = deferred;
                    deferred = null;
                    foreach (Component c in list)
                        if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
                }
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject result = null;
            Deferred(() =>
            {
                result = CloneTree(srcGo, map);
                result.name = srcGo.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component src) CopyFields(src, (Component)kv.Value, map, src.GetType().Assembly == typeof(Host).Assembly);
                if (parent != null) result.transform.SetParent(parent, worldStays);
                if (pos.HasValue) result.transform.position = pos.Value;
                if (rot.HasValue) result.transform.rotation = rot.Value;
            });
            return original is Component oc ? (Object)map[oc] : result;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
                map[c] = go.AddComponentInternal(c.GetType());
            if (!src.activeSelf) go.SetActive(false);
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.parentRef = go.transform;
                go.transform.children.Add(cg.transform);
            }
            foreach (Component c in go.components.Skip(1)) Added(c);
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type t, bool engineType)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool engineType)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType(), engineType))
            {
                if (!Serializable(f.FieldType) && !engineType) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, engineType));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engineType)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Delegate _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, engineType), i);
                    return arr;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, engineType));
                return list;
            }
            if (!t.IsSerializable || t.IsGenericType && !t.IsValueType) return v;
            object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
            if (!t.IsValueType || t.Assembly != typeof(Host).Assembly) CopyFields(v, copy, map, t.Assembly == typeof(Host).Assembly);
            return copy;
        }

        sealed class LoopScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();
            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool previouslyQueued) => !previouslyQueued && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            public override int MaximumConcurrencyLevel => 1;
            public void Drain()
            {
                while (true)
                {
                    Task t;
                    lock (queue) { if (queue.Count == 0) return; t = queue.Dequeue(); }
                    TryExecuteTask(t);
                    if (t.Exception != null) ReportError(t.Exception.InnerException, null);
                }
            }
        }
    }
}
