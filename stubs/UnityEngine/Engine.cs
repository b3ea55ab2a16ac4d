// Stand-in for Unity's UnityEngine (not the engine): the frame loop and lifecycle (Engine, the stand-in's own driver,
// not Unity API), Time, coroutines and their yield types, and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action SceneBuilder;
        public static bool Building { get; private set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static readonly List<GameObject> built = new List<GameObject>();
        static string pendingScene;
        static bool endOfFrame;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();

        public static void Reset()
        {
            pendingScene = null;
            pendingDestroys.Clear();
            for (int i = 0; i < 3 && objects.Exists(o => !o.destroyed); i++)
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parentT is null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            built.Clear();
            Building = false;
            Time.Reset();
            Input.Reset();
            GUI.Labels.Clear();
            DG.Tweening.DOTween.KillAll();
        }

        public static void LoadFirstScene() => Build();

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / 0.02); n > 0; n--) Step();
        }

        public static void Step()
        {
            Time.Advance();
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
                if (!b.started && b.live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // A frame here is always one fixed step of 0.02 s of unscaled time, so FixedUpdate
            // runs exactly once per frame while timeScale is above zero, and not at all at zero.
            // Unity instead runs it zero or more times per frame by accumulated game time.
            if (Time.timeScale > 0f)
            {
                foreach (MonoBehaviour b in all)
                    if (b.started && b.live) Invoke(b, b.fixedUpdate, null);
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            foreach (MonoBehaviour b in all)
                if (b.started && b.live) Invoke(b, b.update, null);
            RunRoutines();
            DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            endOfFrame = true;
            RunRoutines();
            endOfFrame = false;
            DestroyDue();
            if (pendingScene != null)
            {
                SceneManager.active = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT is null && !go.keep) DestroyNow(go);
                Build();
            }
            Input.EndFrame();
            objects.RemoveAll(o => o.destroyed);
        }

        public static void SendToAll(string message, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, message, args);
        }

        // Builds a scene with waking deferred, then wakes what it made (in creation order) and runs due destroys,
        // so an object that destroys itself in Awake is gone before any Start.
        static void Build()
        {
            Building = true;
            try { SceneBuilder?.Invoke(); }
            finally { Building = false; }
            GameObject[] made = built.ToArray();
            built.Clear();
            foreach (GameObject go in made)
            {
                go.queued = false;
                if (go.activeInHierarchy) WakeComponents(go);
            }
            DestroyDue();
        }

        internal static void SetPendingScene(string name) => pendingScene = name;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (Building) Queue(go);
        }

        internal static void Register(MonoBehaviour b)
        {
            behaviours.Add(b);
            b.update = Find(b.GetType(), "Update");
            b.fixedUpdate = Find(b.GetType(), "FixedUpdate");
        }

        static void Queue(GameObject go)
        {
            if (go.queued) return;
            go.queued = true;
            built.Add(go);
        }

        // ---- lifecycle ----

        internal static void Added(MonoBehaviour b)
        {
            if (Building) Queue(b.gameObject);
            else if (b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        static void WakeComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour b && !b.destroyed) Wake(b);
            }
        }

        // go has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            if (Building)
            {
                Queue(go);
                foreach (Transform child in go.transform.children) Activate(child.gameObject);
                return;
            }
            WakeComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
                if (go.activeInHierarchy && child.parentT == go.transform && child.gameObject.activeSelf) Activate(child.gameObject);
        }

        // go has just stopped being active in the hierarchy (or is being destroyed).
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopRoutines(b);
                    Disable(b);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Call(b, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            GameObject go = b.gameObject;
            if (go is null || b.destroyed || !go.activeInHierarchy) return;
            if (!b.enabled) Disable(b);
            else if (Building) Queue(go);
            else Wake(b);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj is not null) pendingDestroys.Add((obj, Time.now + t));
        }

        static void DestroyDue()
        {
            if (pendingDestroys.Count == 0) return;
            var due = pendingDestroys.Where(p => Time.now >= p.at - 1e-6).ToList();
            pendingDestroys.RemoveAll(p => Time.now >= p.at - 1e-6);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.dying) return;
                var tree = new List<GameObject>();
                Collect(go, tree);
                tree.ForEach(g => g.dying = true);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    StopRoutines(b);
                    Disable(b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        // ---- messages: found by name on the most derived class that declares them, private ones too ----

        internal sealed class Msg
        {
            public MethodInfo method;
            public int argc;
        }

        static readonly Dictionary<(Type, string), Msg> messages = new Dictionary<(Type, string), Msg>();

        internal static Msg Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out Msg msg)) return msg;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && msg == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        msg = new Msg { method = m, argc = m.GetParameters().Length };
                        break;
                    }
            return messages[(type, name)] = msg;
        }

        internal static void Call(MonoBehaviour b, string name, params object[] args) => Invoke(b, Find(b.GetType(), name), args);

        // Runs a message; an exception it throws is logged and the frame goes on, as in Unity.
        static void Invoke(MonoBehaviour b, Msg msg, object[] args)
        {
            if (msg == null) return;
            if (msg.argc > 0 && (args == null || args.Length < msg.argc)) return;
            try
            {
                msg.method.Invoke(b, msg.argc == 0 ? null : args.Length == msg.argc ? args : args.Take(msg.argc).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
        }

        // ---- coroutines (game time) ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void RunRoutines()
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) c.done = true;
                else if (Due(c)) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }

        static bool Due(Coroutine c)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame && c.frame <= Time.frameCount;
            if (endOfFrame || c.frame >= Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.resumeAt - 1e-6;
                case Coroutine inner: return inner.done;
                case WaitUntil w:
                    try { return w.predicate(); }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        c.done = true;
                        return false;
                    }
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds s) c.resumeAt = Time.now + s.seconds;
            else if (c.wait is WaitForEndOfFrame && endOfFrame) c.frame++;
            else if (c.wait is IEnumerator nested) c.wait = StartRoutine(c.owner, nested);
        }
    }

    public static class Time
    {
        internal static double now;
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Read-only and fixed here. In Unity, fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)now;
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Advance()
        {
            // Every frame lasts 0.02 s of real time, so deltaTime is always 0.02 × timeScale. For
            // example, timeScale 0.5 gives 0.01 s of game time per frame. Unity's frame times vary
            // from frame to frame.
            double dt = 0.02 * scale;
            frameCount++;
            deltaTime = (float)dt;
            unscaledDeltaTime = 0.02f;
            now += dt;
        }

        internal static void Reset()
        {
            now = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;   // the frame it yielded in (for WaitForEndOfFrame: the frame whose end it waits for)
        internal bool done;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// LoadScene accepts any name without checking it, whereas Unity logs an error and loads
    /// nothing for a scene missing from the build settings.
    /// </summary>
    public static class SceneManager
    {
        internal static string active = "Game";

        public static Scene GetActiveScene() => new Scene { name = active };

        // The load happens at the end of the frame (Engine.Step).
        public static void LoadScene(string sceneName) => Engine.SetPendingScene(sceneName);
    }
}
