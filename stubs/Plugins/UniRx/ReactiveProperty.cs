// Stand-in for UniRx (Reactive Extensions for Unity): ReactiveProperty<T>.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>A value that notifies subscribers when it changes; a subscriber gets the current value first.</summary>
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        static readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;
        readonly Subject<T> publisher = new Subject<T>();
        IDisposable source;
        T value;
        bool hasValue, disposed;

        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { value = initialValue; hasValue = true; }
        /// <summary>Follows source: each value from it is set as Value.</summary>
        public ReactiveProperty(IObservable<T> source) { this.source = source.Subscribe(x => Value = x, publisher.OnError, publisher.OnCompleted); }

        public T Value
        {
            get => value;
            set
            {
                if (hasValue && comparer.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            hasValue = true;
            if (!disposed) publisher.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) { observer.OnCompleted(); return Disposable.Empty; }
            if (hasValue) observer.OnNext(value);
            return publisher.Subscribe(observer);
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            var s = source; source = null; s?.Dispose();
            publisher.OnCompleted();
        }

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    public static class ReactivePropertyExtensions
    {
        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) => new ReactiveProperty<T>(source);
    }
}
