// A stand-in for the Unity engine (the frame loop, messages, coroutines, input), not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: the host's entry into the frame loop. Step runs one frame in the engine's
    /// order: animation events, Start, FixedUpdate with the physics step, Update, coroutines,
    /// LateUpdate, end-of-frame coroutines, pending destroys.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float time)> PendingDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static float _fixedAccumulator;
        private static bool _inEndOfFrame;

        internal static void Register(GameObject go) { Objects.Add(go); }
        internal static List<GameObject> SceneObjects() => Objects.Where(go => go.InScene).ToList();

        /// <summary>Runs one frame of the given length in seconds of real time.</summary>
        public static void Step(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.unscaledTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            foreach (var animator in Active<Animator>()) animator.FirePending();
            // Behaviours made during a Start get theirs in the same frame, before any Update.
            List<MonoBehaviour> starting;
            while ((starting = Active<MonoBehaviour>().Where(b => !b._started && b.isActiveAndEnabled).ToList()).Count > 0)
                foreach (var b in starting)
                {
                    b._started = true;
                    Send(b, "Start", null);
                }

            var frameDelta = Time.deltaTime;
            _fixedAccumulator += frameDelta;
            // This stub runs every fixed step a long frame owes, unlike Unity, which caps the
            // steps per frame through Time.maximumDeltaTime.
            while (Time.timeScale > 0 && _fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            foreach (var agent in Active<NavMeshAgent>()) agent.Move(Time.deltaTime);
            Broadcast("Update");
            RunCoroutines(false);
            Broadcast("LateUpdate");
            _inEndOfFrame = true;
            RunCoroutines(true);
            _inEndOfFrame = false;

            foreach (var pending in PendingDestroys.Where(p => p.time <= Time.time).ToList())
            {
                PendingDestroys.Remove(pending);
                DestroyNow(pending.obj);
            }
        }

        /// <summary>Runs frames of the given length until the given seconds of real time have passed.</summary>
        public static void Run(float seconds, float frame = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) Step(frame);
        }

        /// <summary>Stand-in only: destroys every object and resets time, input and physics, as a new start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList())
                if (go.transform.parent == null) DestroyNow(go);
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            _fixedAccumulator = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            Physics.Clear();
        }

        internal static List<T> Active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy)
                    list.AddRange(go._components.OfType<T>());
            return list;
        }

        private static void Broadcast(string message)
        {
            foreach (var b in Active<MonoBehaviour>())
                if (b._started && b.isActiveAndEnabled) Send(b, message, null);
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return Methods[(type, name)] = m;
        }

        internal static void Send(Component c, string message, object arg)
        {
            var m = FindMethod(c.GetType(), message);
            if (m == null || c._destroyed) return;
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (var b in go._components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        internal static void Awaken(Component c)
        {
            c.EngineAwake();
            if (!(c is Behaviour b) || b._awoken) return;
            b._awoken = true;
            Send(b, "Awake", null);
            if (b.enabled) Send(b, "OnEnable", null);
        }

        private static List<GameObject> Subtree(GameObject root, bool activeOnly)
        {
            var list = new List<GameObject>();
            void Walk(GameObject go)
            {
                if (activeOnly && !go.activeInHierarchy) return;
                list.Add(go);
                foreach (var child in go.transform._children.ToList()) Walk(child.gameObject);
            }
            Walk(root);
            return list;
        }

        internal static void Activate(GameObject root)
        {
            foreach (var go in Subtree(root, true))
                foreach (var c in go._components.ToList())
                {
                    if (c is Behaviour b && b._awoken)
                    {
                        if (b.enabled) Send(b, "OnEnable", null);
                    }
                    else Awaken(c);
                }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in Subtree(root, false))
                foreach (var b in go._components.OfType<Behaviour>().ToList())
                {
                    if (b._awoken && b.enabled) Send(b, "OnDisable", null);
                    if (b is MonoBehaviour mb) StopAllCoroutines(mb);
                }
        }

        internal static void DestroyLater(Object obj, float delay = 0f)
        {
            if (Object.Alive(obj)) PendingDestroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy && go.InScene;
                foreach (var child in go.transform._children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go._components.ToList())
                    if (!(c is Transform)) DestroyComponent(c, wasActive);
                go.transform.SetParent(null, false);
                go.transform._destroyed = true;
                go._destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy && c.gameObject.InScene);
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        private static void DestroyComponent(Component c, bool wasActive)
        {
            // This stub skips OnDestroy for an object that is inactive when destroyed. Unity still
            // calls it for an object that has been active before.
            if (c is Behaviour b && b._awoken && wasActive)
            {
                if (b.enabled) Send(b, "OnDisable", null);
                Send(b, "OnDestroy", null);
            }
            if (c is MonoBehaviour mb) StopAllCoroutines(mb);
            c._destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Root = routine };
            co.Stack.Push(routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in Coroutines.Where(c => c.Owner == owner && c.Root == routine).ToList()) Finish(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine) { if (routine != null) Finish(routine); }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in Coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.Done = true;
            Coroutines.Remove(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) Finish(co);
                    continue;
                }
                co.Wait = top.Current;
                co.ReadyFrame = Time.frameCount + 1;
                co.ResumeAt = co.Wait is WaitForSeconds w ? Time.time + w.Seconds : 0f;
                co.EndOfFrameReady = _inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                if (co.Wait is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToList())
            {
                if (co.Done) continue;
                if (!Object.Alive(co.Owner) || !co.Owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if ((co.Wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready;
                switch (co.Wait)
                {
                    case WaitForEndOfFrame _: ready = Time.frameCount >= co.EndOfFrameReady; break;
                    case WaitForSeconds _: ready = Time.time >= co.ResumeAt; break;
                    case CustomYieldInstruction custom: ready = !custom.keepWaiting; break;
                    case Coroutine other: ready = other.Done; break;
                    default: ready = Time.frameCount >= co.ReadyFrame; break;
                }
                if (ready) Advance(co);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int ReadyFrame, EndOfFrameReady;
        internal float ResumeAt;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public enum KeyCode
    {
        /// <summary>
        /// This stub defines only these keys, unlike Unity, whose KeyCode has many more. These keys
        /// keep Unity's values.
        /// </summary>
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public sealed class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Previous = new HashSet<KeyCode>(),
            Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
        private static readonly bool[] MouseHeld = new bool[3], MousePrevious = new bool[3], MouseDown = new bool[3], MouseUp = new bool[3];

        /// <summary>The setter is stand-in only: where the host puts the cursor.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Stand-in only: the host holds or releases a key; Down/Up follow in the next frame.</summary>
        public static void SetKey(KeyCode key, bool held) { if (held) Held.Add(key); else Held.Remove(key); }
        /// <summary>Stand-in only: the host holds or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool held) { MouseHeld[button] = held; }

        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);
        public static bool GetMouseButton(int button) => MouseHeld[button];
        public static bool GetMouseButtonDown(int button) => MouseDown[button];
        public static bool GetMouseButtonUp(int button) => MouseUp[button];

        internal static void NextFrame()
        {
            Down.Clear();
            Up.Clear();
            foreach (var k in Held) if (!Previous.Contains(k)) Down.Add(k);
            foreach (var k in Previous) if (!Held.Contains(k)) Up.Add(k);
            Previous.Clear();
            Previous.UnionWith(Held);
            for (int i = 0; i < 3; i++)
            {
                MouseDown[i] = MouseHeld[i] && !MousePrevious[i];
                MouseUp[i] = !MouseHeld[i] && MousePrevious[i];
                MousePrevious[i] = MouseHeld[i];
            }
        }

        internal static void Clear()
        {
            Held.Clear();
            Array.Clear(MouseHeld, 0, 3);
            NextFrame();
            NextFrame();
            mousePosition = Vector3.zero;
        }
    }
}
