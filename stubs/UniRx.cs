// Stand-in for the UniRx plug-in (namespaces UniRx and UniRx.Triggers): Unit, Subject, the
// reactive properties, ReactiveDictionary, ReactiveCollection, CompositeDisposable, Where,
// Subscribe, AddTo, ObserveEveryValueChanged and the trigger observables the game scripts call.
// The Rx core underneath is System.Reactive, kept out of the public signatures so that the game
// sees only these types.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using RxDisposable = System.Reactive.Disposables.Disposable;
using RxLinq = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>
    /// The value of an event that carries no data.
    /// </summary>
    public struct Unit
    {
        public static Unit Default
        {
            get { return default(Unit); }
        }
    }

    /// <summary>
    /// An event source that the owner raises with OnNext.
    /// </summary>
    public sealed class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value)
        {
            inner.OnNext(value);
        }

        public void OnError(Exception error)
        {
            inner.OnError(error);
        }

        public void OnCompleted()
        {
            inner.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return inner.Subscribe(observer);
        }
    }

    /// <summary>
    /// A value that tells its subscribers its current value when they subscribe, then each change
    /// to a different value. Only the value is serialized: a clone made by Instantiate gets its
    /// own value and starts with no subscribers.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField]
        private T value;

        [NonSerialized]
        private System.Reactive.Subjects.Subject<T> changes;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                if (changes != null)
                {
                    changes.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // As UniRx does: the current value first, then the observer joins the list.
            observer.OnNext(value);
            if (changes == null)
            {
                changes = new System.Reactive.Subjects.Subject<T>();
            }
            return changes.Subscribe(observer);
        }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty()
        {
        }

        public FloatReactiveProperty(float initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty()
        {
        }

        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    /// <summary>
    /// A dictionary (the game only reads and writes it; no change stream is observed).
    /// </summary>
    public class ReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> inner = new Dictionary<TKey, TValue>();

        public int Count
        {
            get { return inner.Count; }
        }

        public Dictionary<TKey, TValue>.KeyCollection Keys
        {
            get { return inner.Keys; }
        }

        public Dictionary<TKey, TValue>.ValueCollection Values
        {
            get { return inner.Values; }
        }

        public TValue this[TKey key]
        {
            get { return inner[key]; }
            set { inner[key] = value; }
        }

        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
        }

        public bool Remove(TKey key)
        {
            return inner.Remove(key);
        }

        public bool ContainsKey(TKey key)
        {
            return inner.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return inner.TryGetValue(key, out value);
        }

        public void Clear()
        {
            inner.Clear();
        }

        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return inner.GetEnumerator();
        }
    }

    /// <summary>
    /// A list whose count changes can be observed.
    /// </summary>
    public class ReactiveCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        private System.Reactive.Subjects.Subject<int> countChanged;

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(T item)
        {
            items.Add(item);
            RaiseCount();
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
            {
                return false;
            }
            RaiseCount();
            return true;
        }

        public void Clear()
        {
            bool hadItems = items.Count > 0;
            items.Clear();
            if (hadItems)
            {
                RaiseCount();
            }
        }

        /// <summary>
        /// The new count after each add, remove or clear.
        /// </summary>
        public IObservable<int> ObserveCountChanged()
        {
            if (countChanged == null)
            {
                countChanged = new System.Reactive.Subjects.Subject<int>();
            }
            return RxLinq.AsObservable(countChanged);
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        private void RaiseCount()
        {
            if (countChanged != null)
            {
                countChanged.OnNext(items.Count);
            }
        }
    }

    /// <summary>
    /// A group of subscriptions disposed together.
    /// </summary>
    public sealed class CompositeDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item)
        {
            inner.Add(item);
        }

        /// <summary>
        /// Disposes every item and empties the group, which stays usable.
        /// </summary>
        public void Clear()
        {
            inner.Clear();
        }

        /// <summary>
        /// Disposes every item; items added later are disposed at once.
        /// </summary>
        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxLinq.Where(source, predicate);
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>
        /// Emits the selected value at once, then once a frame whenever it differs from the last
        /// one emitted; completes when the source is a destroyed UnityEngine.Object.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> selector)
            where TSource : class
        {
            return new EveryValueChangedObservable<TSource, TProperty>(source, selector);
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>
        /// Disposes the subscription when the GameObject is destroyed.
        /// </summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            trigger.Add(disposable);
            return disposable;
        }

        /// <summary>
        /// Disposes the subscription when the component's GameObject is destroyed.
        /// </summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }
    }

    /// <summary>
    /// Runs work once a frame from the engine's Tick. A worker returns false when it is done.
    /// Workers added during a Tick first run on the next one.
    /// </summary>
    internal static class FrameLoop
    {
        private static List<Func<bool>> workers = new List<Func<bool>>();
        private static bool hooked;

        internal static void Add(Func<bool> worker)
        {
            if (!hooked)
            {
                Engine.Tick += Run;
                hooked = true;
            }
            workers.Add(worker);
        }

        private static void Run()
        {
            List<Func<bool>> current = workers;
            int count = current.Count;
            var keep = new List<Func<bool>>(count);
            for (int i = 0; i < count; i++)
            {
                bool alive;
                try
                {
                    alive = current[i]();
                }
                catch (Exception e)
                {
                    // As UniRx's frame loop does: the failing work is logged and dropped.
                    Debug.LogError(e.ToString());
                    alive = false;
                }
                if (alive)
                {
                    keep.Add(current[i]);
                }
            }
            for (int i = count; i < current.Count; i++)
            {
                keep.Add(current[i]);
            }
            workers = keep;
        }

        internal static bool IsDestroyedObject(object source)
        {
            UnityEngine.Object unityObject = source as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }

    internal sealed class EveryValueChangedObservable<TSource, TProperty> : IObservable<TProperty>
        where TSource : class
    {
        private readonly TSource source;
        private readonly Func<TSource, TProperty> selector;

        internal EveryValueChangedObservable(TSource source, Func<TSource, TProperty> selector)
        {
            this.source = source;
            this.selector = selector;
        }

        public IDisposable Subscribe(IObserver<TProperty> observer)
        {
            if (source == null || FrameLoop.IsDestroyedObject(source))
            {
                observer.OnCompleted();
                return RxDisposable.Empty;
            }
            TProperty last;
            try
            {
                last = selector(source);
            }
            catch (Exception e)
            {
                observer.OnError(e);
                return RxDisposable.Empty;
            }
            bool disposed = false;
            observer.OnNext(last);
            var comparer = EqualityComparer<TProperty>.Default;
            FrameLoop.Add(() =>
            {
                if (disposed)
                {
                    return false;
                }
                if (FrameLoop.IsDestroyedObject(source))
                {
                    observer.OnCompleted();
                    return false;
                }
                TProperty current;
                try
                {
                    current = selector(source);
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return false;
                }
                if (!comparer.Equals(current, last))
                {
                    last = current;
                    observer.OnNext(current);
                }
                return !disposed;
            });
            return RxDisposable.Create(() => disposed = true);
        }
    }
}

namespace UniRx.Triggers
{
    /// <summary>
    /// Hidden component that AddTo puts on a GameObject: disposes what was added when the
    /// GameObject is destroyed. The core calls OnDestroy; a GameObject that never became active
    /// gets no OnDestroy, so a frame check catches its destruction too.
    /// </summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        // Not serialized: a clone made by Instantiate starts empty.
        [NonSerialized]
        private System.Reactive.Disposables.CompositeDisposable disposables;
        [NonSerialized]
        private bool released;
        [NonSerialized]
        private bool watched;

        internal void Add(IDisposable disposable)
        {
            if (released)
            {
                disposable.Dispose();
                return;
            }
            if (disposables == null)
            {
                disposables = new System.Reactive.Disposables.CompositeDisposable();
            }
            disposables.Add(disposable);
            if (!watched)
            {
                watched = true;
                WatchFromFrameLoop();
            }
        }

        private void WatchFromFrameLoop()
        {
            FrameLoop.Add(() =>
            {
                if (released)
                {
                    return false;
                }
                if (this == null)
                {
                    Release();
                    return false;
                }
                return true;
            });
        }

        private void OnDestroy()
        {
            Release();
        }

        private void Release()
        {
            if (released)
            {
                return;
            }
            released = true;
            if (disposables != null)
            {
                disposables.Dispose();
            }
        }
    }

    /// <summary>
    /// Hidden component raising OnTriggerStay as an observable.
    /// </summary>
    public class ObservableTriggerStayTrigger : MonoBehaviour
    {
        [NonSerialized]
        private System.Reactive.Subjects.Subject<Collider> onTriggerStay;

        private void OnTriggerStay(Collider other)
        {
            if (onTriggerStay != null)
            {
                onTriggerStay.OnNext(other);
            }
        }

        private void OnDestroy()
        {
            if (onTriggerStay != null)
            {
                onTriggerStay.OnCompleted();
            }
        }

        internal IObservable<Collider> OnTriggerStayAsObservable()
        {
            if (onTriggerStay == null)
            {
                onTriggerStay = new System.Reactive.Subjects.Subject<Collider>();
            }
            return RxLinq.AsObservable(onTriggerStay);
        }
    }

    /// <summary>
    /// Hidden component raising OnTriggerExit as an observable.
    /// </summary>
    public class ObservableTriggerExitTrigger : MonoBehaviour
    {
        [NonSerialized]
        private System.Reactive.Subjects.Subject<Collider> onTriggerExit;

        private void OnTriggerExit(Collider other)
        {
            if (onTriggerExit != null)
            {
                onTriggerExit.OnNext(other);
            }
        }

        private void OnDestroy()
        {
            if (onTriggerExit != null)
            {
                onTriggerExit.OnCompleted();
            }
        }

        internal IObservable<Collider> OnTriggerExitAsObservable()
        {
            if (onTriggerExit == null)
            {
                onTriggerExit = new System.Reactive.Subjects.Subject<Collider>();
            }
            return RxLinq.AsObservable(onTriggerExit);
        }
    }

    /// <summary>
    /// Hidden component raising OnEnable as an observable.
    /// </summary>
    public class ObservableEnableTrigger : MonoBehaviour
    {
        [NonSerialized]
        private System.Reactive.Subjects.Subject<Unit> onEnable;

        private void OnEnable()
        {
            if (onEnable != null)
            {
                onEnable.OnNext(Unit.Default);
            }
        }

        private void OnDestroy()
        {
            if (onEnable != null)
            {
                onEnable.OnCompleted();
            }
        }

        internal IObservable<Unit> OnEnableAsObservable()
        {
            if (onEnable == null)
            {
                onEnable = new System.Reactive.Subjects.Subject<Unit>();
            }
            return RxLinq.AsObservable(onEnable);
        }
    }

    /// <summary>
    /// Hidden component raising OnDisable as an observable.
    /// </summary>
    public class ObservableDisableTrigger : MonoBehaviour
    {
        [NonSerialized]
        private System.Reactive.Subjects.Subject<Unit> onDisable;

        private void OnDisable()
        {
            if (onDisable != null)
            {
                onDisable.OnNext(Unit.Default);
            }
        }

        private void OnDestroy()
        {
            if (onDisable != null)
            {
                onDisable.OnCompleted();
            }
        }

        internal IObservable<Unit> OnDisableAsObservable()
        {
            if (onDisable == null)
            {
                onDisable = new System.Reactive.Subjects.Subject<Unit>();
            }
            return RxLinq.AsObservable(onDisable);
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Collider> OnTriggerStayAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                return RxLinq.Empty<Collider>();
            }
            return GetOrAdd<ObservableTriggerStayTrigger>(gameObject).OnTriggerStayAsObservable();
        }

        public static IObservable<Collider> OnTriggerStayAsObservable(this Component component)
        {
            if (component == null)
            {
                return RxLinq.Empty<Collider>();
            }
            return OnTriggerStayAsObservable(component.gameObject);
        }

        public static IObservable<Collider> OnTriggerExitAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                return RxLinq.Empty<Collider>();
            }
            return GetOrAdd<ObservableTriggerExitTrigger>(gameObject).OnTriggerExitAsObservable();
        }

        public static IObservable<Collider> OnTriggerExitAsObservable(this Component component)
        {
            if (component == null)
            {
                return RxLinq.Empty<Collider>();
            }
            return OnTriggerExitAsObservable(component.gameObject);
        }

        public static IObservable<Unit> OnEnableAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                return RxLinq.Empty<Unit>();
            }
            return GetOrAdd<ObservableEnableTrigger>(gameObject).OnEnableAsObservable();
        }

        public static IObservable<Unit> OnEnableAsObservable(this Component component)
        {
            if (component == null)
            {
                return RxLinq.Empty<Unit>();
            }
            return OnEnableAsObservable(component.gameObject);
        }

        public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                return RxLinq.Empty<Unit>();
            }
            return GetOrAdd<ObservableDisableTrigger>(gameObject).OnDisableAsObservable();
        }

        public static IObservable<Unit> OnDisableAsObservable(this Component component)
        {
            if (component == null)
            {
                return RxLinq.Empty<Unit>();
            }
            return OnDisableAsObservable(component.gameObject);
        }

        private static T GetOrAdd<T>(GameObject gameObject) where T : Component, new()
        {
            T trigger = gameObject.GetComponent<T>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<T>();
            }
            return trigger;
        }
    }
}
