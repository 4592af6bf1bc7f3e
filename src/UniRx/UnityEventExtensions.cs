/*
 * Turns a UnityEvent with zero to four arguments into an IObservable through Observable.FromEvent:
 * subscribing adds a forwarding UnityAction as a listener, and disposing removes it. Events with
 * two or more arguments are packed into one Tuple per invocation, while the single-argument form
 * passes its value straight through.
 */
using System;
using UnityEngine.Events;

namespace UniRx {
    public static class UnityEventExtensions {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            // The conversion lambda captures this local, which makes it a closure; the GetHashCode
            // call has no effect on what is emitted.
            var dummy = 0;
            return Observable.FromEvent<UnityAction>(dummyDefine =>
            {
              dummy.GetHashCode(); // dummy
              // The conversion receives the subscriber's handler and returns a UnityAction that
              // calls it, and that same action object is given to both AddListener and
              // RemoveListener.
              return (() => dummyDefine());
            },
            h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T>, T>(dummyDefine =>
            {
                dummy.GetHashCode(); // dummy
                return (t0 => dummyDefine(t0));
            },
            h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<Tuple<T0, T1>> AsObservable<T0, T1>(this UnityEvent<T0, T1> unityEvent)
        {
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T0, T1>, Tuple<T0, T1>>(dummyDefine =>
            {
                // Here dummy is captured inside the returned action, so it is read on every event
                // rather than once per subscription.
                return ((t0, t1) =>
                {
                    dummy.GetHashCode(); // dummy
                    dummyDefine(Tuple.Create(t0, t1));
                });
            },
            h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<Tuple<T0, T1, T2>> AsObservable<T0, T1, T2>(this UnityEvent<T0, T1, T2> unityEvent)
        {
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T0, T1, T2>, Tuple<T0, T1, T2>>(dummyDefine =>
            {
                return ((t0, t1, t2) =>
                {
                    dummy.GetHashCode(); // dummy
                    dummyDefine(Tuple.Create(t0, t1, t2));
                });
            },
            h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<Tuple<T0, T1, T2, T3>> AsObservable<T0, T1, T2, T3>(this UnityEvent<T0, T1, T2, T3> unityEvent)
        {
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T0, T1, T2, T3>, Tuple<T0, T1, T2, T3>>(dummyDefine =>
            {
                return ((t0, t1, t2, t3) =>
                {
                    dummy.GetHashCode(); // dummy
                    dummyDefine(Tuple.Create(t0, t1, t2, t3));
                });
            },
            h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }
    }
}
