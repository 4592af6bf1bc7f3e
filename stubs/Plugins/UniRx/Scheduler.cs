// Stand-in for UniRx (Reactive Extensions for Unity), Unity part: main-thread schedulers and the dispatcher that runs them during frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }
        IDisposable Schedule(Action action);
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

    public static class Scheduler
    {
        /// <summary>Runs work in a later frame; due times count game time (Time.deltaTime).</summary>
        public static readonly IScheduler MainThread = new MainThreadScheduler(false);
        /// <summary>As MainThread, but due times count real time (Time.unscaledDeltaTime).</summary>
        public static readonly IScheduler MainThreadIgnoreTimeScale = new MainThreadScheduler(true);

        sealed class MainThreadScheduler : IScheduler
        {
            readonly bool unscaled;
            public MainThreadScheduler(bool unscaled) { this.unscaled = unscaled; }
            public DateTimeOffset Now => DateTimeOffset.UtcNow;
            public IDisposable Schedule(Action action) => Schedule(TimeSpan.Zero, action);
            public IDisposable Schedule(TimeSpan dueTime, Action action) =>
                MainThreadDispatcher.After(unscaled, dueTime.TotalSeconds, action);
        }
    }

    /// <summary>Hidden object that survives scene loads; each frame it runs due timers and the
    /// pollers (e.g. finished HTTP requests), so their callbacks touch game objects on the main thread.</summary>
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        sealed class Work { public Func<bool> Ready; public Action Run; public bool Cancelled; }

        static MainThreadDispatcher instance;
        static readonly List<Work> work = new List<Work>();
        static readonly Subject<bool> pause = new Subject<bool>();
        static double gameClock, realClock;

        static void Ensure()
        {
            if (instance != null) return;
            var go = new GameObject("MainThreadDispatcher");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<MainThreadDispatcher>();
        }

        /// <summary>Runs action in the first frame in which ready() is true.</summary>
        internal static IDisposable Poll(Func<bool> ready, Action action)
        {
            Ensure();
            var w = new Work { Ready = ready, Run = action };
            work.Add(w);
            return Disposable.Create(() => { w.Cancelled = true; work.Remove(w); });
        }

        internal static IDisposable After(bool unscaled, double seconds, Action action)
        {
            double due = (unscaled ? realClock : gameClock) + Math.Max(0, seconds);
            return Poll(() => (unscaled ? realClock : gameClock) >= due, action);
        }

        internal static IObservable<bool> OnApplicationPauseAsObservable() { Ensure(); return pause; }

        void Update()
        {
            gameClock += Time.deltaTime;
            realClock += Time.unscaledDeltaTime;
            foreach (var w in work.ToArray())
            {
                if (w.Cancelled || !w.Ready()) continue;
                work.Remove(w);
                if (!w.Cancelled)
                {
                    try { w.Run(); }
                    catch (Exception e) { Debug.LogError(e.ToString()); }
                }
            }
        }

        void OnApplicationPause(bool paused) => pause.OnNext(paused);

        void OnDestroy() { if (instance == this) { instance = null; work.Clear(); } }
    }
}
