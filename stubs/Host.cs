// Stand-in for Unity's player loop (UnityEngine): messages found by name, frames of 1/60 s of game
// time, Time, coroutines, Debug, Application and Random. The calls on Host have no Unity form: they
// are the host's (run frames, register assets and scenes, boot, pointer commands).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static bool building;
        internal static Scene buildScene;
        internal static List<GameObject> pending;
        internal static readonly HashSet<Component> awake = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float until, Action act)> timers = new List<(float, Action)>();
        static readonly List<(int frame, Action act)> later = new List<(int, Action)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly LoopContext context = new LoopContext();
        internal static readonly Dictionary<string, List<Object>> labels = new Dictionary<string, List<Object>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool inFixed;
        static float fixedTime;
        public static bool quit;

        internal static Scene target => building ? buildScene : SceneManager.active;

        /// <summary>Forgets every scene, asset, timer and setting: a fresh start for a new run.</summary>
        public static void Reset()
        {
            foreach (var s in SceneManager.loaded.ToList()) SceneManager.Unload(s);
            SceneManager.active = null;
            awake.Clear(); started.Clear(); coroutines.Clear(); timers.Clear(); later.Clear();
            labels.Clear(); scenes.Clear(); DG.Tweening.DOTween.tweens.Clear(); Physics2D.Reset();
            Time.timeScale = 1; Time.time = fixedTime = 0; Time.frameCount = 0;
            quit = false; building = false; pending = null;
        }

        /// <summary>Makes the objects that make() creates assets: in no scene, getting no messages.</summary>
        public static void MakeAssets(Action make)
        {
            var (b, s) = (building, buildScene);
            (building, buildScene) = (true, null);
            try { make(); } finally { (building, buildScene) = (b, s); }
        }

        public static void RegisterAssets(string label, params Object[] assets)
        {
            if (!labels.TryGetValue(label, out var list)) labels[label] = list = new List<Object>();
            list.AddRange(assets);
        }

        public static void RegisterScene(string key, Action build) => scenes[key] = build;

        /// <summary>Builds the scene under key as the only scene and runs its first frame.</summary>
        public static void Boot(string key)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            SceneManager.active = SceneManager.Load(key, LoadSceneMode.Single);
            Frame();
        }

        /// <summary>Runs seconds of game time, frame by frame, until then or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        public static void Click(GameObject go) => Point(go, h => (h as IPointerClickHandler)?.OnPointerClick(new PointerEventData()));
        public static void Enter(GameObject go) => Point(go, h => (h as IPointerEnterHandler)?.OnPointerEnter(new PointerEventData()));
        public static void Exit(GameObject go) => Point(go, h => (h as IPointerExitHandler)?.OnPointerExit(new PointerEventData()));

        static void Point(GameObject go, Action<Component> call)
        {
            foreach (var c in go.components.ToList()) Safe(() => call(c));
            Pump();
        }

        internal static void Later(Action act) => later.Add((Time.frameCount, act));
        internal static void After(float seconds, Action act) => timers.Add((Time.time + seconds, act));

        static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Pump();
            foreach (var c in Live().Where(c => c is MonoBehaviour && started.Add(c))) Send(c, "Start");
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                inFixed = true;
                foreach (var c in Live().Where(started.Contains)) Send(c, "FixedUpdate");
                Physics2D.Step();
                inFixed = false;
            }
            // Frame sends Start, FixedUpdate and Update but no LateUpdate, which Unity sends after
            // Update each frame.
            foreach (var c in Live().Where(started.Contains)) Send(c, "Update");
            foreach (var co in coroutines.ToList())
                if (!co.done && co.frame < Time.frameCount && Time.time >= co.until - 1e-5f) Step(co);
            foreach (var a in Live().OfType<Animator>()) a.Update(Time.deltaTime);
            DG.Tweening.DOTween.Step();
            Pump();
        }

        static void Pump()
        {
            for (int n = 0; n < 1000; n++)
            {
                var due = later.Where(l => l.frame < Time.frameCount).Select(l => l.act).ToList();
                later.RemoveAll(l => l.frame < Time.frameCount);
                due.AddRange(timers.Where(t => Time.time >= t.until - 1e-5f).Select(t => t.act));
                timers.RemoveAll(t => Time.time >= t.until - 1e-5f);
                due.AddRange(context.Drain());
                if (due.Count == 0) return;
                foreach (var act in due) Safe(act);
            }
        }

        internal static void Safe(Action act)
        {
            try { act(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        /// <summary>Components of active objects in loaded scenes, enabled ones only, in hierarchy order.</summary>
        internal static List<Component> Live() => SceneManager.loaded.ToList()
            .SelectMany(s => s.roots.ToList()).SelectMany(ActiveTree)
            .SelectMany(g => g.components.ToList()).Where(c => !(c is Behaviour b) || b.enabled).ToList();

        static IEnumerable<GameObject> ActiveTree(GameObject g) => g.activeSelf
            ? new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => ActiveTree(t.gameObject))) : Enumerable.Empty<GameObject>();

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Subtree(t.gameObject)));

        internal static void Created(GameObject go) => pending?.Add(go);

        internal static void Wake(List<GameObject> list)
        {
            foreach (var go in list)
                foreach (var c in go.components.ToList())
                    if (go.Live) WakeComponent(c);
        }

        internal static void WakeComponent(Component c)
        {
            if (awake.Add(c)) Send(c, "Awake");
            if (c.gameObject.Live && (!(c is Behaviour b) || b.enabled)) Send(c, "OnEnable");
        }

        internal static void Sleep(List<GameObject> list)
        {
            foreach (var go in list)
                foreach (var c in go.components.ToList())
                {
                    if (awake.Contains(c) && (!(c is Behaviour b) || b.enabled)) Send(c, "OnDisable");
                    StopCoroutines(co => co.owner == c);
                }
        }

        internal static void Destroyed(Component c)
        {
            if (awake.Remove(c)) Send(c, "OnDestroy");
            started.Remove(c);
            c.destroyed = true;
        }

        /// <summary>Calls the message on the component if its type has it, whatever its access; a message
        /// with an argument may also go to a method that takes none.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            var key = (c.GetType(), message, arg != null);
            if (!methods.TryGetValue(key, out var m))
            {
                m = null;
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= (arg != null ? 1 : 0));
                methods[key] = m;
            }
            // A message method that returns IEnumerator, such as an IEnumerator Start, is invoked
            // here, but the enumerator it returns is dropped and its body never runs; Unity runs
            // such a Start as a coroutine.
            if (m != null) Safe(() => m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null));
        }

        /// <summary>Sends the message to every component of the object, as SendMessage does.</summary>
        internal static void SendAll(GameObject go, string message, object arg = null)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Send(c, message, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                co.running = true;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); }
                co.running = false;
                if (co.done) { Dispose(co); return; }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                co.frame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.until = Time.time + w.seconds; return;
                    // Any other yielded value resumes the coroutine on the next frame, including a
                    // started Coroutine; Unity instead waits until that coroutine has finished.
                    default: co.until = 0; return;
                }
            }
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(which).ToList())
            {
                co.done = true;
                if (!co.running) Dispose(co);
            }
        }

        static void Dispose(Coroutine co)
        {
            coroutines.Remove(co);
            while (co.stack.Count > 0) Safe(() => (co.stack.Pop() as IDisposable)?.Dispose());
        }

        class LoopContext : SynchronizationContext
        {
            readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(() => d(state));
            public List<Action> Drain()
            {
                var list = new List<Action>();
                while (queue.TryDequeue(out var a)) list.Add(a);
                return list;
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float until;
        internal int frame;
        internal bool done, running;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Fixed at 0.02 and read-only, whereas Unity lets scripts set Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Every frame lasts exactly 1/60 s, so Run(2) plays 120 frames; Unity measures the real
        /// time of each frame instead.
        /// </summary>
        public static float unscaledDeltaTime => 1 / 60f;
        public static float deltaTime => Host.inFixed ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        /// <summary>
        /// Keeps the frame's time inside FixedUpdate, whereas Unity returns Time.fixedTime there.
        /// </summary>
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogException(Exception e) => Write(e, LogType.Exception);

        internal static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.WriteLine(text); else Console.Error.WriteLine(text);
            Application.Raise(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Listeners get an empty stack trace, where Unity passes the stack of the log call.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
        public static void Quit() => Host.quit = true;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>
        /// Since NextDouble stays below 1, the result reaches max only through float rounding,
        /// while Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }
}
