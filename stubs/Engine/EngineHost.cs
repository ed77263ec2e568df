// The host's side of the engine stand-in, written for this project: it runs frames, builds scenes by name,
// feeds input and keeps what Unity's player loop keeps (live objects, coroutines, pending destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Seconds one frame advances Time by.</summary>
        public static float FrameStep = 1f / 30f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly HashSet<Object> awake = new HashSet<Object>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool BuildingAssets;
        private static bool resetting;

        /// <summary>Every message Debug logged since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        #region Host API

        /// <summary>Registers the builder of the scene that SceneManager loads under this name.</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        internal static void BuildScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var build))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered with the host.");
            build();
        }

        /// <summary>Builds prefabs and other assets: objects created inside stay out of the scene and their scripts don't run.</summary>
        public static T Asset<T>(Func<T> build)
        {
            bool before = BuildingAssets;
            BuildingAssets = true;
            try { return build(); }
            finally { BuildingAssets = before; }
        }

        /// <summary>Sets Application.persistentDataPath; the folder exists, as on a device.</summary>
        public static void SetPersistentDataPath(string path) => Application.persistentDataPath = System.IO.Directory.CreateDirectory(path).FullName;

        /// <summary>Destroys everything and starts from an empty world at time 0.</summary>
        public static void Reset()
        {
            // The lists are cleared whole below, so destroying does not take each object out of them.
            resetting = true;
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            resetting = false;
            objects.Clear(); awake.Clear(); behaviours.Clear(); started.Clear();
            coroutines.Clear(); destroyQueue.Clear(); Log.Clear();
            Resources.Clear();
            SceneManager.Clear();
            Input.Clear();
            Time.Reset();
            Random.Reset();
            Purchasing.UnityPurchasing.Clear();
            ResetNetwork();
        }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end-of-frame, then pending destroys.</summary>
        public static void Frame()
        {
            Time.Advance(FrameStep);
            Input.BeginFrame();
            SceneManager.Pump();
            StartPending();
            UIInput.ProcessFrame();
            // Each frame sends only Start, Update and LateUpdate. Unlike Unity's player loop,
            // there is no FixedUpdate, physics or rendering step.
            foreach (var b in LiveBehaviours()) { StartIfPending(b); SendMessage(b, "Update"); }
            RunCoroutines(false);
            foreach (var b in LiveBehaviours()) SendMessage(b, "LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds; false when it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>A tap: the touch begins (and the mouse button goes down) in the next frame and ends in the one after.</summary>
        public static void Tap(Vector2 position)
        {
            Input.Ahead(0).Touches.Add(new Touch { position = position, phase = TouchPhase.Began });
            Input.Ahead(0).MouseDown.Add(0);
            Input.Ahead(1).Touches.Add(new Touch { position = position, phase = TouchPhase.Ended });
        }

        /// <summary>Puts touches into the frame <paramref name="ahead"/> frames from now.</summary>
        public static void Touch(int ahead, params Touch[] touches) => Input.Ahead(ahead).Touches.AddRange(touches);

        /// <summary>Moves the mouse in the next frame, pressing a button or not.</summary>
        public static void Mouse(Vector2 position, int pressedButton = -1)
        {
            Input.Ahead(0).Mouse = position;
            if (pressedButton >= 0) Input.Ahead(0).MouseDown.Add(pressedButton);
        }

        /// <summary>Presses a key in the next frame.</summary>
        public static void Key(KeyCode key) => Input.Ahead(0).KeysDown.Add(key);

        #endregion

        #region Objects and life cycle

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects()
            => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();

        internal static IEnumerable<GameObject> RootObjects() => SceneObjects().Where(g => g.transform.parent == null);

        private static IEnumerable<MonoBehaviour> LiveBehaviours()
            => behaviours.ToArray().Where(b => b != null && b.isActiveAndEnabled);

        internal static bool IsAwake(Object o) => awake.Contains(o);

        /// <summary>Awake (once), then OnEnable, as Unity runs them when a component first becomes active.</summary>
        internal static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour mb)) return;
            if (awake.Add(mb))
            {
                behaviours.Add(mb);
                SendMessage(mb, "Awake");
            }
            if (mb != null && mb.enabled && mb.gameObject.activeInHierarchy) SendMessage(mb, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
                if (c is MonoBehaviour mb && awake.Contains(mb))
                {
                    if (mb.enabled) SendMessage(mb, "OnDisable");
                    StopCoroutines(co => co.Owner == mb);
                }
            foreach (var child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        private static void StartPending()
        {
            foreach (var b in LiveBehaviours()) StartIfPending(b);
        }

        private static void StartIfPending(MonoBehaviour b)
        {
            if (b.isActiveAndEnabled && started.Add(b)) SendMessage(b, "Start");
        }

        internal static void ScheduleDestroy(Object target, float time) => destroyQueue.Add((target, time));

        private static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
                if (entry.time <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null) return;
            switch (target)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    go.transform.parent?.Children.Remove(go.transform);
                    foreach (var g in go.SelfAndDescendants().Reverse().ToArray())
                    {
                        foreach (var c in g.Components.Skip(1).ToArray()) DestroyComponent(c, false);
                        g.transform.destroyed = g.destroyed = true;
                        if (!resetting) objects.Remove(g);
                    }
                    break;
                case Transform _:
                    throw new InvalidOperationException("Destroying the transform component is not allowed.");
                case Component component:
                    DestroyComponent(component, true);
                    break;
                default:
                    SendMessage(target, "OnDisable");
                    SendMessage(target, "OnDestroy");
                    target.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c, bool alone)
        {
            if (c is MonoBehaviour mb && awake.Contains(mb))
            {
                if (alone && mb.isActiveAndEnabled) SendMessage(mb, "OnDisable");
                StopCoroutines(co => co.Owner == mb);
                SendMessage(mb, "OnDestroy");
                awake.Remove(mb);
                if (!resetting) behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.gameObject.Components.Remove(c);
        }

        /// <summary>Calls a message such as "Update": the method of that name on the most derived type that
        /// declares one, private ones included. A Start that returns IEnumerator runs as a coroutine.</summary>
        internal static void SendMessage(Object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, null);
                // Any message whose method returns an IEnumerator runs as a coroutine here, Awake
                // and Update included; Unity allows this for Start but not for Awake or Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out var found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return messages[(type, message)] = found;
        }

        #endregion

        #region Coroutines

        private sealed class NextFrameWait { public int Frame; }
        private sealed class EndOfFrameWait { public int Frame; }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent = null)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine, Parent = parent };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToArray())
            {
                c.Done = true;
                coroutines.Remove(c);
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                bool more;
                try { more = c.Routine.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); more = false; }
                if (!more) { Finish(c); return; }
                object current = c.Routine.Current;
                switch (current)
                {
                    case null:
                        c.Waiting = new NextFrameWait { Frame = Time.frameCount + 1 };
                        return;
                    case WaitForSeconds wait:
                        c.Waiting = wait;
                        c.ResumeTime = Time.time + wait.Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.Waiting = new EndOfFrameWait { Frame = Time.frameCount };
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        c.Waiting = custom;
                        return;
                    case AsyncOperation operation:
                        if (operation.isDone) continue;
                        c.Waiting = operation;
                        return;
                    case Coroutine other:
                        if (other.Done) continue;
                        c.Waiting = other;
                        return;
                    case IEnumerator nested:
                        Coroutine child = StartCoroutine(c.Owner, nested, c);
                        if (child.Done) continue;
                        c.Waiting = child;
                        return;
                    default:
                        c.Waiting = new NextFrameWait { Frame = Time.frameCount + 1 };
                        return;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            coroutines.Remove(c);
            if (c.Parent != null && !c.Parent.Done && c.Parent.Waiting == c) Step(c.Parent);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.Waiting)
            {
                case EndOfFrameWait wait: return endOfFrame && wait.Frame <= Time.frameCount;
                case NextFrameWait wait: return !endOfFrame && Time.frameCount >= wait.Frame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= c.ResumeTime;
                case CustomYieldInstruction custom: return !endOfFrame && !custom.keepWaiting;
                case AsyncOperation operation: return !endOfFrame && operation.isDone;
                case Coroutine other: return !endOfFrame && other.Done;
                default: return false;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner == null || !c.Owner.gameObject.activeInHierarchy)
                {
                    StopCoroutines(x => x == c);
                    continue;
                }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        #endregion
    }
}
