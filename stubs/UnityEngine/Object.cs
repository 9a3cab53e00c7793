// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform): a plain stand-in, not a rebuilt engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject?.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        /// <summary>Gone: destroyed, or a component that was never put on an object.</summary>
        static bool IsGone(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed || (o is Component c && (c.go == null || c.go.destroyed));
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = IsGone(a), bGone = IsGone(b);
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsGone(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsGone(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once in this stub, so the object tests as null straight
            // away, and no OnDisable or OnDestroy runs; Unity defers Destroy to the end of the
            // frame and calls those methods.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && c.go != null) { c.go.components.Remove(c); c.destroyed = true; }
            else if (!ReferenceEquals(obj, null)) obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go) return Simulator.CopyTree(go, parent, new Dictionary<Object, Object>()) as T;
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                Simulator.CopyTree(c.gameObject, parent, map);
                return (T)map[c];
            }
            return (T)original.MemberwiseCopy();
        }

        protected virtual Object MemberwiseCopy() { return (Object)MemberwiseClone(); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Simulator.LiveComponents().OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // In this stub every object gets a RectTransform as its first component, while Unity
            // gives objects made in code a plain Transform.
            components.Add(new RectTransform { go = this });
            Simulator.All.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasLive = activeInHierarchy;
            // Turning an object off calls no OnDisable on its components here, unlike Unity, which
            // does.
            _active = value;
            if (!wasLive && activeInHierarchy) Simulator.Activated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            // as Unity's serialization does, an inspector UnityEvent is never null
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            Simulator.Added(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Simulator.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static GameObject Find(string name)
        {
            // Matches only the exact object name in this stub; Unity also accepts a
            // slash-separated path through the hierarchy.
            return Simulator.All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal void DestroyTree()
        {
            foreach (var g in Simulator.Tree(this).ToList())
            {
                g.destroyed = true;
                Simulator.All.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
            }
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so changing it calls neither OnEnable nor OnDisable, as
        /// Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Simulator.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Simulator.Invoke(this, methodName, time); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            bool wasLive = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            if (!wasLive && go.activeInHierarchy) Simulator.Activated(go);
        }

        public Vector3 position
        {
            // Only the parents' offsets are added here, and parent scale and rotation are ignored,
            // unlike Unity's world position.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void Rotate(Vector3 eulers) { localEulerAngles += eulers; }
        public Transform GetChild(int index) { return children[index]; }
        public void SetAsFirstSibling() { Move(0); }
        public void SetAsLastSibling() { Move(_parent == null ? 0 : _parent.children.Count - 1); }

        void Move(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(index, this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>Centred on the pivot, sized from sizeDelta.</summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
