// Stand-in for UniRx (Reactive Extensions for Unity), core part: Unit, Disposable, Observable and its operators, on System.IObservable<T>; time runs on game frames.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = new AnonymousDisposable(null);
        public static IDisposable Create(Action disposeAction) => new AnonymousDisposable(disposeAction);

        sealed class AnonymousDisposable : IDisposable
        {
            Action action;
            public AnonymousDisposable(Action action) { this.action = action; }
            public void Dispose() { var a = action; action = null; a?.Invoke(); }
        }
    }

    /// <summary>Plain multicast subject (used by ReactiveProperty and the dispatcher's events).</summary>
    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped;
        Exception error;

        public void OnNext(T value) { if (!stopped) foreach (var o in observers.ToArray()) o.OnNext(value); }
        public void OnError(Exception e) { if (stopped) return; stopped = true; error = e; var os = observers.ToArray(); observers.Clear(); foreach (var o in os) o.OnError(e); }
        public void OnCompleted() { if (stopped) return; stopped = true; var os = observers.ToArray(); observers.Clear(); foreach (var o in os) o.OnCompleted(); }
        /// <summary>
        /// Dispose stops the subject quietly: later OnNext calls are ignored, and a later Subscribe
        /// gets OnCompleted at once. UniRx's Subject throws ObjectDisposedException in both cases.
        /// </summary>
        public void Dispose() { stopped = true; observers.Clear(); }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped) { if (error != null) observer.OnError(error); else observer.OnCompleted(); return Disposable.Empty; }
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext; readonly Action<Exception> onError; readonly Action onCompleted;
        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        { this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted; }
        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => onError(error);
        public void OnCompleted() => onCompleted();
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var sink = new Sink(observer);
            sink.Set(subscribe(sink));
            return sink;
        }

        /// <summary>Stops forwarding after OnError/OnCompleted/Dispose and then disposes the upstream.</summary>
        sealed class Sink : IObserver<T>, IDisposable
        {
            IObserver<T> observer; IDisposable upstream; bool stopped;
            public Sink(IObserver<T> observer) { this.observer = observer; }
            public void Set(IDisposable d) { if (stopped) d?.Dispose(); else upstream = d; }
            public void OnNext(T value) { if (!stopped) observer.OnNext(value); }
            public void OnError(Exception error) { if (stopped) return; var o = observer; Dispose(); o.OnError(error); }
            public void OnCompleted() { if (stopped) return; var o = observer; Dispose(); o.OnCompleted(); }
            public void Dispose() { stopped = true; observer = null; var u = upstream; upstream = null; u?.Dispose(); }
        }
    }

    sealed class SerialDisposable : IDisposable
    {
        IDisposable current; bool disposed;
        public IDisposable Disposable
        {
            set { if (disposed) { value?.Dispose(); return; } var old = current; current = value; old?.Dispose(); }
        }
        public void Dispose() { disposed = true; var c = current; current = null; c?.Dispose(); }
    }

    public static partial class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) =>
            new AnonymousObservable<T>(subscribe ?? throw new ArgumentNullException(nameof(subscribe)));

        public static IObservable<Unit> FromEvent<TDelegate>(Func<Action, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler) =>
            Create<Unit>(o =>
            {
                var h = conversion(() => o.OnNext(Unit.Default));
                addHandler(h);
                return Disposable.Create(() => removeHandler(h));
            });

        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler) =>
            Create<TEventArgs>(o =>
            {
                var h = conversion(o.OnNext);
                addHandler(h);
                return Disposable.Create(() => removeHandler(h));
            });

        /// <summary>One value (0) after dueTime of game time (Scheduler.MainThread), then completion.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Timer(dueTime, Scheduler.MainThread);

        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) =>
            Create<long>(o => scheduler.Schedule(dueTime, () => { o.OnNext(0L); o.OnCompleted(); }));

        /// <summary>OnApplicationPause(bool) as the engine sends it to the main-thread dispatcher.</summary>
        public static IObservable<bool> EveryApplicationPause() => MainThreadDispatcher.OnApplicationPauseAsObservable();

        /// <summary>Resubscribes on every error, without end.</summary>
        public static IObservable<T> Retry<T>(this IObservable<T> source) =>
            Create<T>(o =>
            {
                var serial = new SerialDisposable();
                Action subscribe = null;
                subscribe = () => serial.Disposable = source.Subscribe(new AnonymousObserver<T>(o.OnNext, _ => subscribe(), o.OnCompleted));
                subscribe();
                return serial;
            });

        /// <summary>TimeoutException when no value arrives within dueTime (restarted by each value), timed on the scheduler.</summary>
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler) =>
            Create<T>(o =>
            {
                var timer = new SerialDisposable();
                var sub = new SerialDisposable();
                long id = 0;
                bool done = false;
                Action arm = () =>
                {
                    var my = ++id;
                    timer.Disposable = scheduler.Schedule(dueTime, () =>
                    {
                        if (done || my != id) return;
                        done = true; sub.Dispose(); o.OnError(new TimeoutException());
                    });
                };
                arm();
                sub.Disposable = source.Subscribe(new AnonymousObserver<T>(
                    x => { if (done) return; arm(); o.OnNext(x); },
                    e => { if (done) return; done = true; timer.Dispose(); o.OnError(e); },
                    () => { if (done) return; done = true; timer.Dispose(); o.OnCompleted(); }));
                return Disposable.Create(() => { done = true; timer.Dispose(); sub.Dispose(); });
            });

        /// <summary>An error of type TException is handed to errorAction and ends the sequence quietly; others pass on.</summary>
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
            where TException : Exception =>
            Create<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext,
                e => { if (e is TException ex) { errorAction(ex); o.OnCompleted(); } else o.OnError(e); },
                o.OnCompleted)));
    }

    public static class ObservableExtensions
    {
        static readonly Action<Exception> Throw = e => ExceptionDispatchInfo.Capture(e).Throw();
        static readonly Action Nop = () => { };

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new AnonymousObserver<T>(onNext, Throw, Nop));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            source.Subscribe(new AnonymousObserver<T>(onNext, onError, Nop));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
    }
}
