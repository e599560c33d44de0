// Stand-in for the Unity engine (not rebuilt): the host API (EngineHost) and the engine's loop: lifecycle, messages, invokes, coroutines, scenes, destroys
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameSeconds = 0.02f;
        public static event Action Resetting;
        public static event Action<float, float> FrameUpdate;
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool IsDebugBuild { get; set; }
        public static List<string> Log { get; } = new List<string>();

        public static void Print(string line) { Log.Add(line); Console.WriteLine(line); }

        public static void Reset()
        {
            Runtime.DestroyMany(Runtime.rootTransforms.ConvertAll(t => t.go));
            Runtime.Clear();
            Input.pointer = Vector3.zero; Input.hostDown = Input.held = Input.down = Input.up = false;
            Screen.SetResolution(1080, 1920, true);
            SetDevice(4096, true);
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            IsDebugBuild = false;
            Random.InitState(0);
            PlayerPrefs.Load();
            Resources.Reset();
            Physics2D.Reset();
            SceneManager.Reset();
            RenderTexture.active = null;
            Log.Clear();
            Resetting?.Invoke();
        }

        public static void RunNextFrame(Action action) { lock (Runtime.queue) Runtime.queue.Add(action); }
        public static void RegisterScene(string name, Action build) => Runtime.scenes.Add((name, build));
        public static void LoadFirstScene() => Runtime.LoadSceneNow(0);
        public static void Frame() => Runtime.FrameBody();
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / (double)FrameSeconds - 1e-3));

        // A prefab: taken out of its parent, never wakes or updates, is not found, survives scene loads; Instantiate gives live clones.
        public static T Asset<T>(T obj) where T : Object
        {
            var go = obj as GameObject ?? (obj as Component)?.go;
            if (go != null)
            {
                bool before = go.activeInHierarchy;
                go.asset = true;
                go.tr.Reparent(null);
                if (before) Runtime.Deactivate(go);
            }
            return obj;
        }

        public static void SetPointer(float x, float y) => Input.pointer = new Vector3(x, y, 0f);
        public static void SetButton(bool down) => Input.hostDown = down;
        public static void SetScreen(int width, int height) => Screen.SetResolution(width, height, true);
        public static void SetDevice(int systemMemorySize, bool supportsImageEffects) { Runtime.memorySize = systemMemorySize; Runtime.imageEffects = supportsImageEffects; }

        // Sends OnApplicationPause(paused) to the scripts of active objects.
        public static void Pause(bool paused)
        {
            foreach (var mb in Runtime.behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Runtime.Call(mb, "OnApplicationPause", paused);
        }

        public static bool Click(string name)
        {
            Button found = null;
            Runtime.Walk((g, d) =>
            {
                if (found != null || g.m_name != name) return false;
                var b = g.GetComponent<Button>();
                if (b != null && b.m_enabled && b.interactable) found = b;
                return false;
            });
            if (found == null) return false;
            Runtime.Guard(() => found.onClick.Invoke(), name + ".onClick");
            return true;
        }

        public static string ScreenText()
        {
            var sb = new StringBuilder();
            Runtime.Walk((g, depth) =>
            {
                int before = sb.Length;
                var pad = new string(' ', depth * 2);
                if (g.m_name.Contains("Panel") || g.m_name.Contains("Window") || g.m_name.Contains("Dialog")) sb.Append(pad).Append(g.m_name).Append('\n');
                var t = g.GetComponent<Text>();
                if (t != null && t.m_enabled && !string.IsNullOrWhiteSpace(t.text)) sb.Append(pad).Append(t.text.Replace("\r", "").Replace('\n', ' ')).Append('\n');
                var b = g.GetComponent<Button>();
                if (b != null && b.m_enabled) sb.Append(pad).Append('[').Append(g.m_name).Append("]\n");
                return sb.Length > before;
            });
            return sb.ToString();
        }

        internal static void RaiseFrameUpdate()
        {
            if (FrameUpdate == null) return;
            foreach (Action<float, float> h in FrameUpdate.GetInvocationList()) Runtime.Guard(() => h(Time.dt, Time.udt), "FrameUpdate");
        }
    }

    // The main thread's scheduler: tasks queued here (Firebase's ContinueWithOnMainThread) run on a later frame.
    internal sealed class MainScheduler : TaskScheduler
    {
        protected override void QueueTask(Task task) { lock (Runtime.queue) Runtime.queue.Add(task); }
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
        protected override IEnumerable<Task> GetScheduledTasks() { lock (Runtime.queue) return Runtime.queue.OfType<Task>().ToArray(); }
        internal void Execute(Task task)
        {
            TryExecuteTask(task);
            if (task.IsFaulted) Runtime.Error(task.Exception.InnerException, "task continuation");
        }
    }

    internal static class Runtime
    {
        const double Eps = 1e-5;
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Transform> rootTransforms = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool building;
        static readonly List<GameObject> buildList = new List<GameObject>();
        static readonly HashSet<GameObject> buildSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal sealed class InvokeEntry { public MonoBehaviour mb; public string method; public double due; public long seq; }
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static long invokeSeq;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<object> queue = new List<object>();
        internal static readonly MainScheduler scheduler = new MainScheduler();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1;
        internal static int memorySize = 4096;
        internal static bool imageEffects = true;
        static double fixedAccum;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Clear()
        {
            all.Clear(); rootTransforms.Clear(); behaviours.Clear(); buildList.Clear(); buildSet.Clear(); destroyQueue.Clear();
            invokes.Clear(); coroutines.Clear(); scenes.Clear();
            lock (queue) queue.Clear();
            building = false; activeScene = pendingScene = -1; fixedAccum = 0;
            Time.now = Time.unscaledNow = 0; Time.dt = Time.udt = 0; Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = EngineHost.FrameSeconds;
        }

        internal static void Error(Exception e, string where)
        {
            var top = new StackTrace(e).GetFrames().Select(f => f.GetMethod()).FirstOrDefault(m => m?.DeclaringType?.Namespace?.StartsWith("System") == false);
            var at = top == null ? "" : " at " + top.DeclaringType.Name + "." + top.Name;
            EngineHost.Print("[error] " + e.GetType().Name + ": " + e.Message + " (" + where + at + ")");
        }

        internal static void Guard(Action a, string where)
        {
            try { a(); } catch (Exception e) { Error(e, where); }
        }

        // Messages: the most derived declaration of that name, public or not, through the script's base classes.
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var x = t; found == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                foreach (var m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            return methods[key] = found;
        }

        // Update, FixedUpdate and OnRenderImage of a script, looked up once.
        static MethodInfo Frame(MonoBehaviour mb, int i)
        {
            var t = mb.GetType();
            // Only these three messages are looked up for the frame, so LateUpdate never runs in
            // this stub, whereas Unity calls it after every Update.
            return (mb.frameMessages ?? (mb.frameMessages = new[] { FindMethod(t, "Update", 0), FindMethod(t, "FixedUpdate", 0), FindMethod(t, "OnRenderImage", 2) }))[i];
        }

        static void Run(MonoBehaviour mb, int i, params object[] args)
        {
            var m = Frame(mb, i);
            if (m == null || !Runs(mb)) return;
            try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null); }
            catch (Exception e) { Error(e, mb.GetType().Name + "." + m.Name); }
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length) ?? (args.Length > 0 ? FindMethod(mb.GetType(), name, 0) : null);
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null); }
            catch (Exception e) { Error(e, mb.GetType().Name + "." + name); return null; }
        }

        // ---- objects and activation ----
        internal static void Register(GameObject go)
        {
            all.Add(go);
            rootTransforms.Add(go.tr);
            if (building && buildSet.Add(go)) buildList.Add(go);
        }

        internal static void Added(GameObject go, Component c)
        {
            if (building) { if (buildSet.Add(go)) buildList.Add(go); }
            else if (c is MonoBehaviour mb && go.activeInHierarchy && !go.dying) Wake(mb);
        }

        internal static void Spawned(GameObject root)
        {
            if (!building && root.activeInHierarchy) Activate(root);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy || mb.go.dying) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.m_enabled && !mb.enabledCalled && !mb.destroyed && mb.go.activeInHierarchy && !mb.go.dying) { mb.enabledCalled = true; Call(mb, "OnEnable"); }
        }

        static void WakeObject(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (building || go.dying || !go.activeInHierarchy) return;
            WakeObject(go);
            foreach (var ch in go.tr.children.ToArray()) Activate(ch.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopCoroutines(mb);
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
            }
            foreach (var ch in go.tr.children.ToArray()) Deactivate(ch.go);
        }

        internal static void ActivityChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            if (after) Activate(go); else Deactivate(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || building || mb.destroyed || !mb.go.activeInHierarchy || mb.go.dying) return;
            if (mb.m_enabled && !mb.enabledCalled) { mb.enabledCalled = true; Call(mb, "OnEnable"); }
            else if (!mb.m_enabled && mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
        }

        // Visits active objects in hierarchy order; visit returns whether the object showed, which indents its children.
        internal static void Walk(Func<GameObject, int, bool> visit)
        {
            void Visit(Transform t, int depth)
            {
                if (!t.go.activeInHierarchy) return;
                int next = visit(t.go, depth) ? depth + 1 : depth;
                foreach (var c in t.children.ToArray()) Visit(c, next);
            }
            foreach (var r in rootTransforms.ToArray()) Visit(r, 0);
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.now + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) DestroyMany(new List<GameObject> { go });
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    invokes.RemoveAll(e => e.mb == mb);
                    if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        // OnDisable for every active script of the trees, then OnDestroy for every awoken one, then all is gone.
        internal static void DestroyMany(List<GameObject> roots)
        {
            var list = new List<GameObject>();
            var seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            void Collect(GameObject g) { if (g.destroyed || !seen.Add(g)) return; list.Add(g); foreach (var ch in g.tr.children) Collect(ch.go); }
            foreach (var r in roots) Collect(r);
            if (list.Count == 0) return;
            foreach (var g in list) g.dying = true;
            var mbs = list.SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in mbs) { StopCoroutines(mb); if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); } }
            foreach (var mb in mbs) { invokes.RemoveAll(e => e.mb == mb); if (mb.awoken) Call(mb, "OnDestroy"); }
            foreach (var r in roots) if (!r.destroyed) r.tr.Siblings.Remove(r.tr);
            foreach (var g in list) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            all.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var due = destroyQueue.FindAll(d => d.due <= Time.now + Eps);
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.due <= Time.now + Eps);
                foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
            }
        }

        static bool PendingDestroy(Object o) => destroyQueue.Exists(d => ReferenceEquals(d.obj, o));

        // ---- invokes and coroutines ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
            => invokes.Add(new InvokeEntry { mb = mb, method = method, due = Time.now + delay, seq = ++invokeSeq });

        static void RunInvokes()
        {
            var due = invokes.Where(e => e.due <= Time.now + Eps).OrderBy(e => e.due).ThenBy(e => e.seq).ToList();
            foreach (var e in due)
            {
                if (!invokes.Remove(e) || e.mb.destroyed) continue;
                if (FindMethod(e.mb.GetType(), e.method, 0) == null) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.method + " couldn't be called.");
                else Call(e.mb, e.method);
            }
        }

        static void StopCoroutines(MonoBehaviour mb) { foreach (var c in coroutines) if (c.owner == mb) c.done = true; }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time, a Coroutine its end.
        internal static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Error(e, co.owner.GetType().Name + " coroutine"); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                co.waitFor = null; co.wakeAt = double.MinValue;
                switch (top.Current)
                {
                    case WaitForSeconds w: co.wakeAt = Time.now + w.seconds; return;
                    case Coroutine c: co.waitFor = c; return;
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    // Any other yielded value, WaitForEndOfFrame and WaitForFixedUpdate included,
                    // simply waits one frame here; Unity resumes those at the end of the same
                    // frame or after the next FixedUpdate.
                    default: return;
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.lastFrame == Time.frameCount || (co.waitFor != null && !co.waitFor.done)) continue;
                if (Time.now + Eps < co.wakeAt) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- scenes ----
        internal static void LoadSceneNow(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings"); return; }
            DestroyMany(rootTransforms.Where(t => !t.go.dontDestroy && !t.go.asset).Select(t => t.go).ToList());
            activeScene = index;
            buildList.Clear(); buildSet.Clear();
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            var list = buildList.ToArray();
            buildList.Clear(); buildSet.Clear();
            foreach (var go in list) if (!go.destroyed && !go.dying && go.activeInHierarchy) WakeObject(go);
            SceneManager.RaiseLoaded();
            ProcessDestroys();
        }

        // ---- the frame ----
        static bool Runs(MonoBehaviour mb) => mb.started && mb.m_enabled && !mb.destroyed && mb.go.activeInHierarchy;

        static void StartPass()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.enabledCalled || mb.destroyed || !mb.go.activeInHierarchy || PendingDestroy(mb) || PendingDestroy(mb.go)) continue;
                    mb.started = any = true;
                    if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                }
                if (!any) return;
            }
        }

        static void RunQueued()
        {
            object[] items;
            lock (queue) { items = queue.ToArray(); queue.Clear(); }
            foreach (var item in items)
                if (item is Action a) Guard(a, "RunNextFrame"); else scheduler.Execute((Task)item);
        }

        internal static void FrameBody()
        {
            Time.frameCount++;
            // Each frame advances a fixed 0.02 s times timeScale rather than measured time as in
            // Unity. With the default timeScale of 1 and fixedDeltaTime of 0.02, the loop below
            // runs exactly one FixedUpdate step per frame. At a timeScale of 0.5, dt is 0.01 and a
            // step runs every other frame.
            Time.dt = EngineHost.FrameSeconds * Time.timeScale;
            Time.udt = EngineHost.FrameSeconds;
            Time.now += Time.dt;
            Time.unscaledNow += Time.udt;
            RunQueued();
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadSceneNow(s); }
            Input.Latch();
            StartPass();
            fixedAccum += Time.dt;
            while (Time.fixedDeltaTime > 0 && fixedAccum + Eps >= Time.fixedDeltaTime)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    foreach (var mb in behaviours.ToArray()) Run(mb, 1);
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
            }
            StartPass();
            foreach (var mb in behaviours.ToArray()) Run(mb, 0);
            RunInvokes();
            RunCoroutines();
            EngineHost.RaiseFrameUpdate();
            var screen = new RenderTexture(Screen.width, Screen.height, 24);
            foreach (var go in all.ToArray())
            {
                var cam = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                if (cam == null || !cam.m_enabled) continue;
                foreach (var c in go.comps.ToArray())
                    if (c is MonoBehaviour mb) Run(mb, 2, screen, null);
            }
            ProcessDestroys();
        }
    }
}
