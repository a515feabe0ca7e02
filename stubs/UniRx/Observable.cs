// Stand-in for UniRx (Reactive Extensions for Unity): its own IObservable/IObserver (as on
// .NET 3.5), Unit, Subject and the operators the game calls, with Rx semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public interface IObservable<out T> { IDisposable Subscribe(IObserver<T> observer); }

    public interface IObserver<in T>
    {
        void OnNext(T value);
        void OnError(Exception error);
        void OnCompleted();
    }

    /// <summary>The value of a stream that only says "it happened".</summary>
    public struct Unit { public static readonly Unit Default = new Unit(); }

    /// <summary>A stream fed by hand: each OnNext goes to the observers subscribed at that moment.</summary>
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> _Observers = new List<IObserver<T>>();
        private bool _Stopped;
        private Exception _Error;

        public void OnNext(T value)
        {
            if (_Stopped) return;
            // A snapshot, so observers may (un)subscribe inside OnNext; one removed meanwhile is skipped.
            foreach (var o in _Observers.ToArray()) if (_Observers.Contains(o)) o.OnNext(value);
        }

        public void OnError(Exception error) => Stop(error);
        public void OnCompleted() => Stop(null);

        private void Stop(Exception error)
        {
            if (_Stopped) return;
            _Stopped = true;
            _Error = error;
            var all = _Observers.ToArray();
            _Observers.Clear();
            foreach (var o in all) if (error != null) o.OnError(error); else o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (!_Stopped) _Observers.Add(observer);
            else if (_Error != null) observer.OnError(_Error);
            else observer.OnCompleted();
            return new Disposer(() => _Observers.Remove(observer));
        }
    }

    /// <summary>Disposes once; an inner subscription set after disposal is disposed at once.</summary>
    internal sealed class Disposer : IDisposable
    {
        private readonly Action _OnDispose;
        private IDisposable _Inner;
        public bool IsDisposed { get; private set; }

        public Disposer(Action onDispose = null) { _OnDispose = onDispose; }

        public void Set(IDisposable inner) { if (IsDisposed) inner.Dispose(); else _Inner = inner; }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            _Inner?.Dispose();
            _OnDispose?.Invoke();
        }
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> _OnNext;
        private readonly Action<Exception> _OnError;
        private readonly Action _OnCompleted;
        private bool _Stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            _OnNext = onNext; _OnError = onError; _OnCompleted = onCompleted;
        }

        public void OnNext(T value) { if (!_Stopped) _OnNext(value); }
        public void OnError(Exception error) { if (!_Stopped) { _Stopped = true; _OnError(error); } }
        public void OnCompleted() { if (!_Stopped) { _Stopped = true; _OnCompleted(); } }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> _Subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { _Subscribe = subscribe; }
        // Wrapped so that nothing reaches the observer after its end.
        public IDisposable Subscribe(IObserver<T> o) => _Subscribe(new AnonymousObserver<T>(o.OnNext, o.OnError, o.OnCompleted));
    }

    /// <summary>Waits in a coroutine until its stream emits, completes or fails.</summary>
    public sealed class ObservableYieldInstruction<T> : IEnumerator
    {
        private bool _Done;
        private Exception _Error;

        internal ObservableYieldInstruction(IObservable<T> source)
        {
            var d = new Disposer();
            // The wait ends at the first value, after which the subscription is disposed. UniRx
            // instead waits for completion and keeps the last value as its Result. This stub also
            // offers no Result, Error or IsDone to read once the wait is over.
            d.Set(source.Subscribe(new AnonymousObserver<T>(_ => { _Done = true; d.Dispose(); }, e => { _Error = e; _Done = true; }, () => _Done = true)));
        }

        public object Current => null;
        public bool MoveNext() => _Error != null ? throw _Error : !_Done;
        public void Reset() { }
    }

    /// <summary>Operators and subscription helpers.</summary>
    public static class Observable
    {
        private static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        private static IObservable<R> Pipe<T, R>(IObservable<T> source, Func<IObserver<R>, Action<T>> onNext) =>
            Create<R>(o => source.Subscribe(new AnonymousObserver<T>(onNext(o), o.OnError, o.OnCompleted)));

        public static IObservable<Unit> ReturnUnit() => Create<Unit>(o => { o.OnNext(Unit.Default); o.OnCompleted(); return new Disposer(); });

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Pipe<T, T>(source, o => x => { if (predicate(x)) o.OnNext(x); });

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
            Pipe<T, R>(source, o => x => o.OnNext(selector(x)));

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) =>
            Pipe<T, T>(source, o => x => { onNext(x); o.OnNext(x); });

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Create<T>(o =>
        {
            var d = new Disposer();
            int left = count;
            if (left <= 0) o.OnCompleted();
            else d.Set(source.Subscribe(new AnonymousObserver<T>(x =>
            {
                o.OnNext(x);
                if (--left == 0) { o.OnCompleted(); d.Dispose(); }
            }, o.OnError, o.OnCompleted)));
            return d;
        });

        /// <summary>The first value, then completion; an empty stream fails.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => Create<T>(o =>
        {
            bool any = false;
            return source.Take(1).Subscribe(new AnonymousObserver<T>(x => { any = true; o.OnNext(x); }, o.OnError,
                () => { if (any) o.OnCompleted(); else o.OnError(new InvalidOperationException("sequence is empty")); }));
        });

        /// <summary>Passes a value, then drops the ones within the span after it (host time).</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan span) => Pipe<T, T>(source, o =>
        {
            float open = float.MinValue;
            return x =>
            {
                if (Time.realtimeSinceStartup < open) return;
                open = Time.realtimeSinceStartup + (float)span.TotalSeconds;
                o.OnNext(x);
            };
        });

        /// <summary>Each value and the completion arrive frameCount frames later; errors at once.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) => Create<T>(o =>
        {
            var d = new Disposer();
            d.Set(source.Subscribe(new AnonymousObserver<T>(
                x => Dispatcher.Run(Later(frameCount, d, () => o.OnNext(x))), o.OnError,
                () => Dispatcher.Run(Later(frameCount, d, o.OnCompleted)))));
            return d;
        });

        private static IEnumerator Later(int frames, Disposer d, Action action)
        {
            for (int i = 0; i < frames; i++) yield return null;
            if (!d.IsDisposed) action();
        }

        /// <summary>The current value at once, then each frame's value when it differs; completes when the source is gone.</summary>
        public static IObservable<R> ObserveEveryValueChanged<T, R>(this T source, Func<T, R> selector) where T : class => Create<R>(o =>
        {
            var d = new Disposer();
            Dispatcher.Run(Watch(source, selector, o, d)); // its first step runs at once
            return d;
        });

        private static IEnumerator Watch<T, R>(T source, Func<T, R> selector, IObserver<R> o, Disposer d)
        {
            bool first = true;
            R last = default(R);
            while (!d.IsDisposed)
            {
                if (IsGone(source)) { o.OnCompleted(); yield break; }
                var v = selector(source);
                if (first || !EqualityComparer<R>.Default.Equals(v, last)) o.OnNext(v);
                first = false;
                last = v;
                yield return null;
            }
        }

        private static bool IsGone(object o) => o == null || (o is UnityEngine.Object u && !u);

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) => new ObservableYieldInstruction<T>(source);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(onNext, e => throw e, () => { });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            source.Subscribe(onNext, onError, () => { });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));

        /// <summary>Disposes the subscription when the object is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (!gameObject) disposable.Dispose();
            else Triggers.ObservableTrigger.Of(gameObject)._Disposables.Add(disposable);
            return disposable;
        }
    }
}
