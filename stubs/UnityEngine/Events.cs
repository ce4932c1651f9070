// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems
// (EventTrigger, pointer and drag handler interfaces, PointerEventData, ExecuteEvents): events with
// runtime listeners and inspector-like persistent calls, and pointer events sent by the host.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// One call set up "in the inspector": a target object and the name of a method on it. It is
    /// serialized, so Instantiate copies it and points the target at the clone when the target lies
    /// inside the cloned hierarchy, as Unity does for a prefab's button.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;

        [NonSerialized]
        private MethodInfo method;
        [NonSerialized]
        private Type methodOwner;

        public PersistentCall()
        {
        }

        public PersistentCall(Object target, string methodName)
        {
            this.target = target;
            this.methodName = methodName;
        }

        internal static MethodInfo FindMethod(Type type, string methodName, Type argumentType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo withoutArgument = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (argumentType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argumentType))
                    {
                        return m;
                    }
                    if (ps.Length == 0 && withoutArgument == null)
                    {
                        withoutArgument = m;
                    }
                }
            }
            return withoutArgument;
        }

        internal void Invoke(Type argumentType, object argument)
        {
            // A destroyed (or never set) target is skipped, as Unity does.
            if (target == null || string.IsNullOrEmpty(methodName))
            {
                return;
            }
            Type type = target.GetType();
            if (method == null || methodOwner != type)
            {
                method = FindMethod(type, methodName, argumentType);
                methodOwner = type;
            }
            if (method == null)
            {
                Debug.LogError("Missing method " + type.Name + "." + methodName + " for a persistent call");
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrow the listener's own exception, not the reflection wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>
    /// The shared part of UnityEvent and UnityEvent&lt;T&gt;: persistent calls (run first) and
    /// listeners added by AddListener (run after them, in the order added). Unlike Unity, where only
    /// persistent calls are serialized, both survive Instantiate here, so the host can wire a
    /// prefab's button with AddListener(component.Method): a listener that is a method of an object
    /// inside the cloned hierarchy is pointed at the clone. RemoveAllListeners clears the
    /// AddListener ones only, as in Unity.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [SerializeField]
        private List<Delegate> runtimeCalls = new List<Delegate>();

        private List<PersistentCall> Persistent
        {
            get
            {
                if (m_PersistentCalls == null)
                {
                    m_PersistentCalls = new List<PersistentCall>();
                }
                return m_PersistentCalls;
            }
        }

        private List<Delegate> Runtime
        {
            get
            {
                if (runtimeCalls == null)
                {
                    runtimeCalls = new List<Delegate>();
                }
                return runtimeCalls;
            }
        }

        /// <summary>The type of the argument Invoke passes on, or null for none.</summary>
        internal abstract Type ArgumentType { get; }

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            Runtime.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            // Removes every registration of the same target and method, as Unity does.
            Runtime.RemoveAll(d => d.Equals(call));
        }

        /// <summary>Removes the runtime listeners; persistent calls stay, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }

        public int GetPersistentEventCount()
        {
            return Persistent.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return index >= 0 && index < Persistent.Count ? Persistent[index].target : null;
        }

        public string GetPersistentMethodName(int index)
        {
            return index >= 0 && index < Persistent.Count ? Persistent[index].methodName : string.Empty;
        }

        /// <summary>
        /// Not Unity's runtime API (the inspector, or UnityEditor's UnityEventTools, does this there):
        /// adds a persistent call to the named method of target, which is kept by Instantiate and
        /// remapped to the clone. The method takes no parameter, or one of the event's argument type.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (PersistentCall.FindMethod(target.GetType(), methodName, ArgumentType) == null)
            {
                throw new ArgumentException("No method " + methodName + " on " + target.GetType().Name + " fits this event");
            }
            Persistent.Add(new PersistentCall(target, methodName));
        }

        protected void AddPersistentCall(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            Object target = call.Target as Object;
            if (target == null || call.Method.IsStatic)
            {
                throw new ArgumentException("A persistent listener must be an instance method of a UnityEngine.Object");
            }
            AddPersistentListener(target, call.Method.Name);
        }

        protected void InvokeAll(object argument)
        {
            // A snapshot: listeners added or removed while invoking take effect from the next Invoke.
            PersistentCall[] persistent = Persistent.ToArray();
            Delegate[] runtime = Runtime.ToArray();
            Type argumentType = ArgumentType;
            for (int i = 0; i < persistent.Length; i++)
            {
                persistent[i].Invoke(argumentType, argument);
            }
            for (int i = 0; i < runtime.Length; i++)
            {
                InvokeRuntime(runtime[i], argument);
            }
        }

        internal abstract void InvokeRuntime(Delegate call, object argument);

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        internal override Type ArgumentType
        {
            get { return null; }
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>Not Unity's runtime API: see UnityEventBase.AddPersistentListener.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        public void Invoke()
        {
            InvokeAll(null);
        }

        internal override void InvokeRuntime(Delegate call, object argument)
        {
            ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        internal override Type ArgumentType
        {
            get { return typeof(T0); }
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        /// <summary>Not Unity's runtime API: see UnityEventBase.AddPersistentListener.</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistentCall(call);
        }

        /// <summary>Not Unity's runtime API: a persistent call to a method without parameters.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(arg0);
        }

        internal override void InvokeRuntime(Delegate call, object argument)
        {
            ((UnityAction<T0>)call)((T0)argument);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Marker for the interfaces ExecuteEvents sends to.</summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>Event data; there is no EventSystem here, so it is made without one.</summary>
    public class BaseEventData
    {
        private bool m_Used;

        public BaseEventData()
        {
        }

        public bool used
        {
            get { return m_Used; }
        }

        public void Use()
        {
            m_Used = true;
        }

        public void Reset()
        {
            m_Used = false;
        }
    }

    /// <summary>A pointer (touch or mouse) event; positions are in screen pixels.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData()
        {
            button = InputButton.Left;
            clickCount = 1;
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }

        public override string ToString()
        {
            return "position: " + position + " delta: " + delta + " button: " + button;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    /// <summary>Hands each pointer or drag event on to the callbacks of the entries for its type.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null)
                {
                    m_Delegates = new List<Entry>();
                }
                return m_Delegates;
            }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            List<Entry> list = triggers;
            // Entries added by a callback wait for the next event.
            for (int i = 0, count = list.Count; i < count && i < list.Count; i++)
            {
                Entry entry = list[i];
                if (entry != null && entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerEnter, eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerExit, eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.BeginDrag, eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag, eventData);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.EndDrag, eventData);
        }
    }

    /// <summary>
    /// Sends an event to the handlers on a GameObject, as Unity's event system does after its
    /// raycast: every component implementing the interface gets it, a Behaviour only while active
    /// and enabled. The host uses it for taps and drags.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T result = data as T;
            if (result == null)
            {
                throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting " + typeof(T).Name);
            }
            return result;
        }

        private static readonly EventFunction<IPointerEnterHandler> s_PointerEnter = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerExitHandler> s_PointerExit = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerDownHandler> s_PointerDown = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerUpHandler> s_PointerUp = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IPointerClickHandler> s_PointerClick = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IBeginDragHandler> s_BeginDrag = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IDragHandler> s_Drag = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        private static readonly EventFunction<IEndDragHandler> s_EndDrag = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnter; } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExit; } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDown; } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUp; } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClick; } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDrag; } }
        public static EventFunction<IDragHandler> dragHandler { get { return s_Drag; } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDrag; } }

        private static bool ShouldSendTo<T>(Component component) where T : IEventSystemHandler
        {
            if (component == null || !(component is T))
            {
                return false;
            }
            Behaviour behaviour = component as Behaviour;
            return behaviour == null || behaviour.isActiveAndEnabled;
        }

        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return result;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (ShouldSendTo<T>(component))
                {
                    result.Add((T)(object)component);
                }
            }
            return result;
        }

        /// <summary>
        /// Calls functor on each handler of type T on target; returns whether there was any. An
        /// exception in a handler is logged and the others still run, as in Unity.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            for (int i = 0; i < handlers.Count; i++)
            {
                // A handler destroyed by an earlier one no longer gets the event.
                Component component = handlers[i] as Component;
                if (component == null)
                {
                    continue;
                }
                try
                {
                    functor(handlers[i], eventData);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// Sends the event to the first of root and its parents that handles T, and returns that
        /// GameObject, or null if none does (so a tap on a button's label reaches the button).
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
            {
                Execute(handler, eventData, functor);
            }
            return handler;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        /// <summary>The first of root and its parents that handles T, or null.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            for (Transform t = root.transform; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
