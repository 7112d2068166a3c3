// Stand-in for the Unity engine: the frame loop that a host pumps (Start, Update, coroutines, timers, end of frame, main-thread context).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The host's entry to the engine stand-in. A host creates GameObjects and adds components
    /// (AddComponent calls Awake/OnEnable), then calls <see cref="RunFrame"/> or <see cref="RunFrames"/>:
    /// each frame advances Time, runs posted main-thread work, Start, Update, coroutines, LateUpdate and OnGUI, then the end of frame.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Game time a frame advances; zero or less takes the real time since the previous frame.</summary>
        public static float FrameDuration = 1f / 60f;

        /// <summary>When true, AddComponent fills null serialized Component/GameObject fields with new child objects, as a scene would wire them.</summary>
        public static bool WireSerializedFields;

        /// <summary>How deep the wiring of serialized fields goes into the components it creates.</summary>
        public static int WireDepth = 3;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static int mainThreadId = -1;
        static MainThreadContext context;
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly List<Timer> timers = new List<Timer>();
        static double lastFrameReal;

        sealed class Timer { public MonoBehaviour owner; public float due; public Action action; }

        public static SynchronizationContext MainThreadSynchronizationContext { get { EnsureInit(); return context; } }
        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

        /// <summary>Makes the calling thread the main thread and installs the main-thread SynchronizationContext on it.</summary>
        public static void EnsureInit()
        {
            if (context == null)
            {
                context = new MainThreadContext();
                mainThreadId = Thread.CurrentThread.ManagedThreadId;
            }
            if (IsMainThread && SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        /// <summary>Runs frames until the condition holds or maxFrames ran; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; RunFrame(); }
            return condition();
        }

        public static void RunFrame()
        {
            EnsureInit();
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(context);
            double now = clock.Elapsed.TotalSeconds;
            float dt = FrameDuration > 0f ? FrameDuration : (float)Math.Max(0.0, now - lastFrameReal);
            lastFrameReal = now;
            Time.Advance(dt);

            context.Pump();
            RunTimers();
            foreach (var c in pendingStart.ToArray())
            {
                pendingStart.Remove(c);
                if (c.started || c.destroyed || !c.enableCalled) continue;
                c.started = true;
                Lifecycle.Call(c, "Start");
            }
            ForEachActive("FixedUpdate");
            ForEachActive("Update");
            StepCoroutines(false);
            ForEachActive("LateUpdate");
            GUI.BeginPass();
            ForEachActive("OnGUI");
            GUI.EndPass();
            StepCoroutines(true);
            var eof = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (var a in eof) Safe(a);
            Input.EndFrame();
        }

        static void ForEachActive(string message)
        {
            foreach (var c in behaviours.ToArray())
                if (c.started && c.enableCalled && !c.destroyed && Lifecycle.Has(c, message)) Lifecycle.Call(c, message);
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Register(Component c) { if (!behaviours.Contains(c)) behaviours.Add(c); }
        internal static void QueueStart(Component c) { if (!pendingStart.Contains(c)) pendingStart.Add(c); }
        internal static void Forget(Component c)
        {
            behaviours.Remove(c);
            pendingStart.Remove(c);
            if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelTimers(mb); }
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and drops pending coroutines, timers and end-of-frame work, so a host or test starts from an empty scene.</summary>
        public static void Reset()
        {
            EnsureInit();
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null).ToArray()) Object.DestroyImmediate(g);
            coroutines.Clear();
            timers.Clear();
            endOfFrame.Clear();
            pendingStart.Clear();
            behaviours.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>Calls OnApplicationQuit on every live behaviour.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            foreach (var c in behaviours.ToArray()) if (!c.destroyed) Lifecycle.Call(c, "OnApplicationQuit");
        }

        internal static void PostEndOfFrame(Action a) => endOfFrame.Add(a);
        internal static void Delay(float seconds, Action a) => timers.Add(new Timer { due = Time.time + seconds, action = a });

        internal static void AddTimer(MonoBehaviour owner, float time, Action a) =>
            timers.Add(new Timer { owner = owner, due = Time.time + time, action = a });
        internal static void CancelTimers(MonoBehaviour owner) => timers.RemoveAll(t => t.owner == (object)owner);

        static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (Time.time < t.due || !timers.Contains(t)) continue;
                if (t.owner is object && (t.owner.destroyed || !t.owner.isActiveAndEnabled)) { if (t.owner.destroyed) timers.Remove(t); continue; }
                timers.Remove(t);
                Safe(t.action);
            }
        }

        /// <summary>Runs a coroutine that no behaviour owns (it stops only when it ends).</summary>
        public static Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            EnsureInit();
            var co = new Coroutine(routine, owner);
            coroutines.Add(co);
            co.Advance();
            if (co.done) coroutines.Remove(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToArray()) StopCoroutine(co);
        }
        internal static void StopCoroutinesOf(GameObject go)
        {
            foreach (var co in coroutines.Where(c => c.owner is object && c.owner.go == (object)go).ToArray()) StopCoroutine(co);
        }

        static void StepCoroutines(bool endOfFramePhase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) { coroutines.Remove(co); continue; }
                if (co.owner is object && (co.owner.destroyed || co.owner.go == null || !co.owner.go.activeInHierarchy)) { StopCoroutine(co); continue; }
                if (!co.Ready(endOfFramePhase)) continue;
                co.Advance();
                if (co.done) coroutines.Remove(co);
            }
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback cb, object state, ManualResetEventSlim done)> queue = new ConcurrentQueue<(SendOrPostCallback, object, ManualResetEventSlim)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state, null));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    queue.Enqueue((d, state, done));
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;

            internal void Pump()
            {
                int n = queue.Count;
                while (n-- > 0 && queue.TryDequeue(out var item))
                {
                    try { item.cb(item.state); }
                    catch (Exception e) { Debug.LogException(e); }
                    finally { item.done?.Set(); }
                }
            }
        }
    }
}
