// Stand-in for the UniRx plug-in (UniRx, UniRx.Triggers), with System.Reactive as the Rx core kept out of public signatures.
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using RxDisposable = System.Reactive.Disposables.Disposable;
using RxLinq = System.Reactive.Linq.Observable;
using Rx = System.Reactive.Subjects;
using RxComposite = System.Reactive.Disposables.CompositeDisposable;

namespace UniRx
{
    public struct Unit
    {
        public static Unit Default => default;
    }

    /// <summary>
    /// Has only OnNext and Subscribe; UniRx's Subject also offers OnCompleted, OnError and
    /// disposal, which code built on this stub can't call.
    /// </summary>
    public sealed class Subject<T> : IObservable<T>
    {
        private readonly Rx.Subject<T> inner = new();

        public void OnNext(T value) => inner.OnNext(value);
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    // Emits its current value on subscribe, then each change to a different value. Only the value
    // is serialized: a clone made by Instantiate starts with no subscribers.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] private T value;
        [NonSerialized] private Rx.Subject<T> changes;

        public ReactiveProperty(T initialValue) => value = initialValue;

        public T Value
        {
            get => value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    this.value = value;
                    changes?.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return (changes ??= new Rx.Subject<T>()).Subscribe(observer);
        }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    /// <summary>
    /// This is a plain dictionary wrapper with no change streams. UniRx's ReactiveDictionary also
    /// has ObserveAdd, ObserveRemove, ObserveReplace and ObserveCountChanged, none of which exist
    /// here.
    /// </summary>
    public class ReactiveDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> inner = new();

        public int Count => inner.Count;
        public Dictionary<TKey, TValue>.KeyCollection Keys => inner.Keys;
        public TValue this[TKey key] { get => inner[key]; set => inner[key] = value; }
        public void Add(TKey key, TValue value) => inner.Add(key, value);
        public bool Remove(TKey key) => inner.Remove(key);
        public bool ContainsKey(TKey key) => inner.ContainsKey(key);
        public void Clear() => inner.Clear();
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator() => inner.GetEnumerator();
    }

    /// <summary>
    /// Only the count stream exists here; UniRx's ReactiveCollection also has an indexer, Clear,
    /// and the ObserveAdd, ObserveRemove and ObserveReplace streams.
    /// </summary>
    public class ReactiveCollection<T>
    {
        private readonly List<T> items = new();
        private Rx.Subject<int> countChanged;

        public void Add(T item)
        {
            items.Add(item);
            CountChanged();
        }

        public bool Remove(T item) => items.Remove(item) && CountChanged();

        private bool CountChanged()
        {
            countChanged?.OnNext(items.Count);
            return true;
        }

        public IObservable<int> ObserveCountChanged() => RxLinq.AsObservable(countChanged ??= new Rx.Subject<int>());
    }

    /// <summary>
    /// Unlike UniRx's CompositeDisposable, this one is not an IDisposable and has no Dispose, so
    /// its items are disposed only through Clear.
    /// </summary>
    public sealed class CompositeDisposable
    {
        private readonly RxComposite inner = new();

        public void Add(IDisposable item) => inner.Add(item);
        // Disposes every item and empties the group, which stays usable.
        public void Clear() => inner.Clear();
    }

    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => RxLinq.Where(source, predicate);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        // Disposes the subscription when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = component.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            trigger.Add(disposable);
            return disposable;
        }

        // Emits the selected value at once, then once a frame whenever it differs from the last one
        // emitted; completes when the source is a destroyed UnityEngine.Object.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> selector)
            where TSource : class => new EveryValueChanged<TSource, TProperty>(source, selector);
    }

    // Runs work once a frame from Engine.Tick; a worker returns false when done. Workers added
    // during a Tick first run on the next one; one that throws is logged and dropped.
    internal static class FrameLoop
    {
        private static List<Func<bool>> workers = new();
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
            workers = new List<Func<bool>>();
            List<Func<bool>> keep = current.FindAll(Alive);
            keep.AddRange(workers);
            workers = keep;
        }

        private static bool Alive(Func<bool> worker)
        {
            try
            {
                return worker();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        internal static bool IsDestroyed(object source) => source is UnityEngine.Object o && o == null;
    }

    internal sealed class EveryValueChanged<TSource, TProperty> : IObservable<TProperty> where TSource : class
    {
        private readonly TSource source;
        private readonly Func<TSource, TProperty> selector;

        internal EveryValueChanged(TSource source, Func<TSource, TProperty> selector) => (this.source, this.selector) = (source, selector);

        public IDisposable Subscribe(IObserver<TProperty> observer)
        {
            if (source == null || FrameLoop.IsDestroyed(source))
            {
                observer.OnCompleted();
                return RxDisposable.Empty;
            }
            bool first = true, disposed = false;
            TProperty last = default;
            // Emits the value when first read or changed; false once done.
            bool Check()
            {
                if (disposed)
                {
                    return false;
                }
                if (!first && FrameLoop.IsDestroyed(source))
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
                if (first || !EqualityComparer<TProperty>.Default.Equals(current, last))
                {
                    first = false;
                    last = current;
                    observer.OnNext(current);
                }
                return !disposed;
            }
            if (Check())
            {
                FrameLoop.Add(Check);
            }
            return RxDisposable.Create(() => disposed = true);
        }
    }
}

namespace UniRx.Triggers
{
    // Put on a GameObject by AddTo: disposes what was added when the GameObject is destroyed. A
    // GameObject that never became active gets no OnDestroy, so a frame check catches that too.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] private RxComposite disposables;
        [NonSerialized] private bool released;

        internal void Add(IDisposable disposable)
        {
            if (released)
            {
                disposable.Dispose();
                return;
            }
            if (disposables == null)
            {
                disposables = new RxComposite();
                FrameLoop.Add(() =>
                {
                    if (!released && this == null)
                    {
                        Release();
                    }
                    return !released;
                });
            }
            disposables.Add(disposable);
        }

        private void OnDestroy() => Release();

        private void Release()
        {
            if (!released)
            {
                released = true;
                disposables?.Dispose();
            }
        }
    }

    // Raises the Unity messages below as observables; each completes when the object is destroyed.
    public class ObservableMessageTrigger : MonoBehaviour
    {
        [NonSerialized] internal Rx.Subject<Collider> stay, exit;
        [NonSerialized] internal Rx.Subject<Unit> enable, disable;

        private void OnTriggerStay(Collider other) => stay?.OnNext(other);
        private void OnTriggerExit(Collider other) => exit?.OnNext(other);
        private void OnEnable() => enable?.OnNext(Unit.Default);
        private void OnDisable() => disable?.OnNext(Unit.Default);

        private void OnDestroy()
        {
            stay?.OnCompleted();
            exit?.OnCompleted();
            enable?.OnCompleted();
            disable?.OnCompleted();
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Collider> OnTriggerStayAsObservable(this GameObject gameObject) => Get(gameObject, t => t.stay ??= new Rx.Subject<Collider>());
        public static IObservable<Collider> OnTriggerExitAsObservable(this GameObject gameObject) => Get(gameObject, t => t.exit ??= new Rx.Subject<Collider>());
        public static IObservable<Unit> OnEnableAsObservable(this GameObject gameObject) => Get(gameObject, t => t.enable ??= new Rx.Subject<Unit>());
        public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject) => Get(gameObject, t => t.disable ??= new Rx.Subject<Unit>());

        private static IObservable<T> Get<T>(GameObject gameObject, Func<ObservableMessageTrigger, Rx.Subject<T>> subject)
        {
            if (gameObject == null)
            {
                return RxLinq.Empty<T>();
            }
            ObservableMessageTrigger trigger = gameObject.GetComponent<ObservableMessageTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableMessageTrigger>();
            }
            return RxLinq.AsObservable(subject(trigger));
        }
    }
}
