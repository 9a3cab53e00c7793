// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): the widgets hold their values, raise their events on a change, and
// take the pointer, drag and submit events that ExecuteEvents hands them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>For Instantiate: a copy whose listeners on copied components are bound to the copies.</summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            // Unity's Instantiate copies only persistent listeners, not those added with
            // AddListener; this stub copies every listener and rebinds those whose target is a
            // copied object to its copy.
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in listeners)
                copy.listeners.Add(d.Target is Object o && map.TryGetValue(o, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here, while Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 delta;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, e) => h.OnSubmit(e);
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

        /// <summary>Hands the event to the live handlers of type T on the object; true when one took it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = target.activeInHierarchy ? target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList() : new List<T>();
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Simulator.Report(e); }
            }
            return handlers.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Unity returns targetGraphic cast to Image; this stub returns the Image component on the
        /// same object.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
        /// <summary>
        /// Unity also lets an enclosing CanvasGroup with interactable off block input; this stub
        /// checks only interactable and active-and-enabled.
        /// </summary>
        protected bool Usable { get { return interactable && isActiveAndEnabled; } }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData) { OnSubmit(eventData); }
        public void OnSubmit(BaseEventData eventData) { if (Usable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0;
        public float maxValue = 1;
        float _value;

        /// <summary>Clamped to minValue..maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                value = Math.Clamp(value, minValue, maxValue);
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Drags move the content along the allowed axes while the scroll rect is enabled.</summary>
    public class ScrollRect : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || content == null) return;
            // Unity moves content by the pointer's travel since the drag began, clamps or springs
            // it to the viewport and keeps inertia; this stub only adds each delta, unbounded.
            content.localPosition += new Vector3(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
