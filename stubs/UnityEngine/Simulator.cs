// Stand-in-only part of the engine stand-in: the player loop that Unity runs (lifecycle calls found
// by name, coroutines, Invoke timers), Instantiate's tree copy, and the input that the example
// sends (tap, drag, swipe). Unity itself has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int readyFrame;
        internal float readyTime;
        internal object waitingOn;
        internal bool done;
    }

    public static class Simulator
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;

        public static int FrameCount { get; private set; }

        /// <summary>Exceptions that scripts threw; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Builds a scene: Awake and OnEnable run once it is all built, in hierarchy order.</summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var c in LiveComponents()) Enable(c);
        }

        /// <summary>Ends the program's run: OnApplicationQuit on every live component.</summary>
        public static void Quit()
        {
            foreach (var c in LiveComponents()) Call(c, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and timer, and starts the clock anew.</summary>
        public static void Reset()
        {
            foreach (var g in All.ToList()) if (g.transform.parent == null) g.DestroyTree();
            All.Clear();
            awoken.Clear();
            started.Clear();
            coroutines.Clear();
            invokes.Clear();
            Exceptions.Clear();
            Time.Reset();
            Input.touchCount = 0;
        }

        public static void Frame()
        {
            Time.Advance();
            var live = LiveComponents().ToList();
            foreach (var c in live)
                if (IsLive(c) && started.Add(c)) Call(c, "Start");
            foreach (var c in live)
                if (IsLive(c)) Call(c, "Update");
            foreach (var co in coroutines.ToList()) Step(co);
            coroutines.RemoveAll(co => co.done);
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (var c in live)
                if (IsLive(c)) Call(c, "LateUpdate");
            FrameCount++;
        }

        /// <summary>Runs frames at about 60 a second for this many real seconds.</summary>
        public static void Wait(double seconds)
        {
            var clock = Stopwatch.StartNew();
            do
            {
                Frame();
                Thread.Sleep(16);
            }
            while (clock.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>A click: the object's OnMouse* methods, then a pointer click to its UI handlers.</summary>
        public static void Tap(GameObject target)
        {
            Input.mousePosition = target.transform.position;
            Input.touchedObject = target;
            // The OnMouse* methods run here on every component of the target, with no collider or
            // raycast needed; Unity sends them only to objects with a collider under the pointer.
            CallOn(target, "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton", "OnMouseExit");
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = Input.mousePosition }, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>A finger drag over a few frames: OnMouse* methods and the drag handlers.</summary>
        public static void Drag(GameObject target, float dx, float dy, int steps = 5)
        {
            Vector2 start = target.transform.position;
            var data = new PointerEventData(EventSystem.current) { position = start };
            Touch(target, start);
            CallOn(target, "OnMouseEnter", "OnMouseDown");
            ExecuteEvents.Execute(target, data, ExecuteEvents.initializePotentialDrag);
            for (int i = 0; i < steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position += data.delta;
                Input.mousePosition = data.position;
                if (i == 0) ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
                CallOn(target, "OnMouseDrag");
                Frame();
            }
            ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
            CallOn(target, "OnMouseUp", "OnMouseExit");
            Release();
        }

        /// <summary>A swipe: a track of touch points on the surface, one a frame, then the release.</summary>
        public static void Swipe(GameObject surface, float dx, float dy, int steps = 6)
        {
            Vector2 start = surface.transform.position;
            for (int i = 0; i <= steps; i++)
            {
                Touch(surface, start + new Vector2(dx, dy) * ((float)i / steps));
                Frame();
            }
            Release();
        }

        static void Touch(GameObject target, Vector2 at)
        {
            Input.touchedObject = target;
            Input.touchCount = 1;
            Input.mousePosition = at;
        }

        static void Release()
        {
            Input.touchCount = 0;
            Frame();
        }

        static void CallOn(GameObject target, params string[] names)
        {
            foreach (var name in names)
                foreach (var c in target.components.ToList()) Call(c, name);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var g in Tree(child.gameObject)) yield return g;
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return All.Where(g => g.transform.parent == null).ToList().SelectMany(Tree)
                .Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList());
        }

        static bool IsLive(Component c)
        {
            return c && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        internal static void Added(Component c)
        {
            if (!loading && c.go.activeInHierarchy) Enable(c);
        }

        internal static void Activated(GameObject g)
        {
            if (loading) return;
            foreach (var c in Tree(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList()) Enable(c);
        }

        static void Enable(Component c)
        {
            if (awoken.Add(c)) Call(c, "Awake");
            if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
        }

        /// <summary>Calls a parameterless method by name, private ones too, the most derived one only.</summary>
        internal static void Call(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method == null) return;
            // A Start or other message method that returns IEnumerator is only called here, and
            // the enumerator it returns is dropped, so its body never runs; Unity runs an
            // IEnumerator Start as a coroutine.
            try { method.Invoke(c, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.done) return;
            if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; return; }
            if (FrameCount < co.readyFrame || Time.time < co.readyTime) return;
            if (co.waitingOn is AsyncOperation op && !op.isDone) return;
            if (co.waitingOn is Coroutine other && !other.done) return;
            while (true)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = current;
                co.readyFrame = FrameCount + 1;
                co.readyTime = current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        /// <summary>
        /// Instantiate: copies the object and its children with their components. Public and
        /// [SerializeField] fields are copied; references and UnityEvent listeners inside the tree
        /// point at the copies. Delegates and other private state start fresh.
        /// </summary>
        internal static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            var copy = CopyObjects(original, map, pairs);
            foreach (var (from, to) in pairs)
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Copied(f)) f.SetValue(to, Remap(f.GetValue(from), map));
            bool wasLoading = loading;
            loading = true;
            copy.transform.SetParent(parent, false);
            loading = wasLoading;
            if (copy.activeInHierarchy) Activated(copy);
            return copy;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            // The copy keeps the original's name in this stub; Unity's Instantiate appends
            // "(Clone)" to the name of the top copied object.
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            pairs.Add((original.transform, copy.transform));
            foreach (var c in original.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in original.transform)
            {
                var childCopy = CopyObjects(child.gameObject, map, pairs);
                childCopy.transform.parent = copy.transform;
                All.Remove(childCopy);
                All.Add(childCopy);
            }
            return copy;
        }

        static bool Copied(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly != typeof(Object).Assembly) return f.IsPublic || f.IsDefined(typeof(SerializeField));
            // the stand-in's own components: their values, but no shared collections or links
            return f.FieldType != typeof(Transform) && (f.FieldType.IsArray || f.FieldType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(f.FieldType));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Events.UnityEventBase e) return e.Copy(map);
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Lists, arrays of non-Object elements and plain serializable class values come back
            // as the same instance here, so the original and the copy share them; Unity's
            // Instantiate gives the copy its own copies.
            return value;
        }
    }
}
