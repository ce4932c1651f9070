// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems (EventTrigger, pointer handlers, ExecuteEvents).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // The listeners are serialized, so Instantiate copies them and points a call whose target lies
    // in the cloned hierarchy at the clone.
    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Unity serializes only persistent, Inspector-set listeners. Listeners added by
        /// AddListener are neither serialized nor copied by Instantiate there, unlike in this stub.
        /// </summary>
        [SerializeField] private List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call ?? throw new ArgumentNullException(nameof(call)));

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            // A snapshot: listeners added or removed while invoking count from the next Invoke.
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] private List<UnityAction<T0>> listeners = new();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call ?? throw new ArgumentNullException(nameof(call)));

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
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

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
    }

    public enum EventTriggerType
    {
        /// <summary>
        /// Only these types exist here. Their numbers match Unity's, where the gap before BeginDrag
        /// holds Drop, Scroll, the selection types, Move and InitializePotentialDrag.
        /// </summary>
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, BeginDrag = 13, EndDrag
    }

    /// <summary>
    /// Unity's EventTrigger also answers drop, scroll, selection, move, submit and cancel events.
    /// This one handles only the eight pointer and drag events.
    /// </summary>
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
            public TriggerEvent callback = new();
        }

        public List<Entry> triggers { get; private set; } = new();

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            List<Entry> list = triggers;
            // Entries added by a callback wait for the next event.
            for (int i = 0, count = list.Count; i < count && i < list.Count; i++)
                if (list[i] != null && list[i].eventID == id && list[i].callback != null)
                    list[i].callback.Invoke(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Unity also offers pointerEnterHandler, pointerExitHandler and functions for its other
        /// event types; only these six exist here.
        /// </summary>
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(Pointer(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(Pointer(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(Pointer(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(Pointer(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(Pointer(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(Pointer(d));

        private static PointerEventData Pointer(BaseEventData data) => data as PointerEventData
            ?? throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting PointerEventData");

        // Sends the event to the first of root and its parents with a handler of type T (a Behaviour
        // only while active and enabled) and returns it, or null. A failing handler is logged.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                List<T> handlers = new();
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.GetComponents<Component>())
                        if (c != null && c is T h && (c is not Behaviour b || b.isActiveAndEnabled))
                            handlers.Add(h);
                if (handlers.Count == 0)
                    continue;
                foreach (T h in handlers)
                {
                    if ((Component)(object)h == null) // destroyed by an earlier handler
                        continue;
                    try
                    {
                        functor(h, eventData);
                    }
                    catch (Exception e)
                    {
                        // Unity logs a failing handler with Debug.LogException, while this stub
                        // logs the exception text through LogError.
                        Debug.LogError(e.ToString());
                    }
                }
                return t.gameObject;
            }
            return null;
        }
    }
}
