// Stand-in for the Unity engine's player loop (not a public Unity API): frames of 1/60 s, the
// MonoBehaviour lifecycle, coroutines, Invoke, delayed Destroy, scene loading through the scene
// table the start registers, pointer events, and the lines a person would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Behaviour> live = new List<Behaviour>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static int pendingScene = -1;
        internal static int activeScene = -1;

        /// <summary>Prints what a person would see or hear (scene loaded, sound, URL, movie, analytics, Facebook).</summary>
        public static void Print(string line) => Console.WriteLine(line);

        /// <summary>An exception thrown by a script: Unity logs it and goes on with the frame.</summary>
        internal static void Error(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Console.Error.WriteLine("error: " + e);
        }

        // ---------------- scene table ----------------

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void AddPrefab(string path, Func<GameObject> build) =>
            Resources.prefabs[path] = GameObject.Prefab(path.Substring(path.LastIndexOf('/') + 1), build);

        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : string.Empty;

        internal static void RequestScene(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the scene table");
            pendingScene = index;
        }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene index " + index + " is not in the scene table");
            pendingScene = index;
        }

        private static void SwapScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in roots.ToList())
            {
                if (!go.keepOnLoad) go.DestroyNow();
            }
            activeScene = index;
            Print("scene loaded: " + scenes[index].name);
            scenes[index].build();
        }

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the game and loads the first scene.</summary>
        public static void Boot(Assembly game)
        {
            // Every [RuntimeInitializeOnLoadMethod] runs here before the first scene is built,
            // whatever its load type. In Unity the default load type, AfterSceneLoad, runs after
            // the first scene's Awake calls.
            foreach (MethodInfo m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
            {
                m.Invoke(null, null);
            }
            RequestScene(0);
            SwapScene();
        }

        // ---------------- frames ----------------

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            // Each frame lasts exactly 1/60 s before time scaling, where Unity's deltaTime follows
            // the real time that has passed.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Behaviour b in pendingStart.ToList())
            {
                if (b.destroyed) pendingStart.Remove(b);
                else if (b.isActiveAndEnabled)
                {
                    pendingStart.Remove(b);
                    b.started = true;
                    Send(b, "Start");
                }
            }

            foreach (Behaviour b in live.ToList())
            {
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            }

            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, FindMethod(inv.owner.GetType(), inv.method, false), null);
            }

            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !(co.waitingOn is WaitForEndOfFrame) && Ready(co)) Resume(co);
            }

            foreach (Coroutine co in coroutines.Where(c => c.waitingOn is WaitForEndOfFrame).ToList()) Resume(co);

            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                Object.DestroyImmediate(d.obj);
            }

            if (pendingScene >= 0) SwapScene();
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        // ---------------- lifecycle ----------------

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToList())
            {
                foreach (GameObject go in Subtree(root)) yield return go;
            }
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
            }
        }

        internal static void ActiveChanged(GameObject go, bool was, bool leaving = false)
        {
            bool now = !leaving && go.activeInHierarchy;
            if (was == now) return;
            foreach (GameObject g in Subtree(go))
            {
                if (now ? !g.activeInHierarchy : !WasActiveUnder(g, go)) continue;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (now) Wake(b);
                    else Sleep(b);
                }
            }
        }

        private static bool WasActiveUnder(GameObject g, GameObject top)
        {
            for (GameObject x = g; x != top; x = x.transform.parent.gameObject)
            {
                if (!x.activeSelf) return false;
            }
            return true;
        }

        internal static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                live.Add(b);
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
                if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
            }
        }

        private static void Sleep(Behaviour b)
        {
            if (b is MonoBehaviour mb) StopCoroutines(mb, null);
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled) Wake(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Retire(Behaviour b)
        {
            if (b.enabledCalled) Sleep(b);
            if (b is MonoBehaviour mb) StopCoroutines(mb, null);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
            if (b.awoken) Send(b, "OnDestroy");
            live.Remove(b);
            pendingStart.Remove(b);
        }

        private static void Send(Behaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, false);
            if (m == null) return;
            object result = Call(b, m, null);
            if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            if (methods.TryGetValue((type, name, withArgument), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[(type, name, withArgument)] = found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        // ---------------- coroutines and Invoke ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Error(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= co.resumeTime - 1e-4f;
                case Coroutine other: return other.done;
                default: return Time.frameCount >= co.resumeFrame;
            }
        }

        private static void Resume(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Error(e);
                    co.done = true;
                    break;
                }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = y;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                co.resumeFrame = Time.frameCount + 1;
                return;
            }
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (routine == null || c.root == routine)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        // ---------------- the start's commands ----------------

        /// <summary>The first active object with this name, in scene order.</summary>
        public static GameObject Find(string name) => AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static void Click(GameObject target)
        {
            var data = new PointerEventData { position = target.transform.position };
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>Pointer down, a drag of dx pixels in steps of ten a frame, pointer up.</summary>
        public static void Swipe(GameObject target, float dx)
        {
            var data = new PointerEventData { position = target.transform.position };
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            // Only drag events are sent between down and up. Unity's input module also sends
            // OnBeginDrag before the first drag and OnEndDrag after the release.
            GameObject dragged = Handler<IDragHandler>(target);
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(dx) / 10f));
            for (int i = 0; i < steps; i++)
            {
                Step();
                data.delta = new Vector2(dx / steps, 0f);
                data.position += data.delta;
                Execute<IDragHandler>(target, h => h.OnDrag(data));
            }
            Step();
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            if (dragged != null && Handler<IPointerClickHandler>(target) == dragged)
            {
                Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            }
        }

        private static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.components.Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
            }
            return null;
        }

        private static void Execute<T>(GameObject go, Action<T> send)
        {
            GameObject handler = Handler<T>(go);
            if (handler == null) return;
            // Every component of type T on the handler object gets the event, disabled ones
            // included. Unity's ExecuteEvents sends only to behaviours that are active and
            // enabled.
            foreach (T h in handler.components.OfType<T>().ToList())
            {
                try
                {
                    send(h);
                }
                catch (Exception e)
                {
                    Error(e);
                }
            }
        }

        /// <summary>The active objects, indented by depth, with their texts and sprite names.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in roots.ToList()) ShowTree(root, 0, sb);
            return sb.ToString();
        }

        private static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            Text text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            Sprite sprite = go.GetComponent<Image>()?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite) sb.Append(" [").Append(sprite.name).Append(']');
            sb.AppendLine();
            foreach (Transform child in go.transform.children.ToList()) ShowTree(child.gameObject, depth + 1, sb);
        }
    }
}
