// Stand-in for the Spine runtime (spine-csharp 2.x, namespace Spine): skeleton data, tracks and timeline events; nothing is posed or drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>There are no skeleton files: every animation name exists and lasts Duration seconds.
    /// A host or test may add timeline events to an animation of Default (Animation.Events).</summary>
    public class SkeletonData
    {
        public static readonly SkeletonData Default = new SkeletonData();
        public static float DefaultDuration = 1f;
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            if (!animations.TryGetValue(animationName, out var a))
                animations[animationName] = a = new Animation(animationName, DefaultDuration);
            return a;
        }
    }

    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }
        public readonly List<Event> Events = new List<Event>();
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public override string ToString() => Name;
    }

    public class EventData
    {
        public string Name { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        public EventData(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        public float Time { get; set; }
        public Event(EventData data, float time = 0)
        {
            Data = data; Time = time; Int = data.Int; Float = data.Float; String = data.String ?? string.Empty;
        }
        public override string ToString() => Data.Name;
    }

    public class Bone { }

    public class Skeleton
    {
        // Both spellings are used by the scripts (old public fields and the R/G/B/A properties).
        public float r = 1, g = 1, b = 1, a = 1;
        public float R { get => r; set => r = value; }
        public float G { get => g; set => g = value; }
        public float B { get => b; set => b = value; }
        public float A { get => a; set => a = value; }
        public SkeletonData Data { get; private set; }
        public Skeleton(SkeletonData data) { Data = data; }
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; private set; }
        public SkeletonData skeletonData => SkeletonData;
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
        /// <summary>
        /// This is always 0, and there is no way to set a mix. spine-csharp returns the time given
        /// to SetMix for that pair of animations, or DefaultMix. So here AddAnimation with delay 0
        /// queues the entry at exactly the previous entry's EndTime.
        /// </summary>
        public float GetMix(Animation from, Animation to) => 0;
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float Time { get; set; }
        public float LastTime { get; set; } = -1;
        public float EndTime { get; set; }
        public float TimeScale { get; set; } = 1;
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    /// <summary>Tracks of queued animations; Update advances them, Apply raises timeline events.
    /// A non-looping entry with nothing queued is cleared (End raised) once it has run to its end.</summary>
    public class AnimationState
    {
        // Nested so that Spine.EventDelegate cannot be confused with NGUI's EventDelegate.
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<Event> fired = new List<Event>();
        public AnimationStateData Data { get; private set; }
        public float TimeScale { get; set; } = 1;
        /// <summary>
        /// Only End and Event are raised here. spine-csharp 2.x also raises Start when an entry
        /// becomes current, and Complete each time an entry reaches the end of its animation.
        /// </summary>
        public event StartEndDelegate End;
        public event EventDelegate Event;

        public AnimationState(AnimationStateData data) { Data = data ?? throw new ArgumentNullException(nameof(data)); }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var cur = tracks[i];
                if (cur == null) continue;
                cur.Time += delta * cur.TimeScale;
                var next = cur.next;
                if (next != null)
                {
                    next.Time = cur.LastTime - next.Delay;
                    if (next.Time >= 0) SetCurrent(i, next);
                }
                else if (!cur.Loop && cur.LastTime >= cur.EndTime) ClearTrack(i);
            }
        }

        public void Apply(Skeleton skeleton)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var cur = tracks[i];
                if (cur == null) continue;
                float time = cur.Time, last = cur.LastTime, dur = cur.EndTime;
                if (!cur.Loop && time > dur) time = dur;
                if (cur.Loop && dur > 0) { time %= dur; if (last >= 0) last %= dur; }
                bool wrapped = cur.Loop && last > time;
                fired.Clear();
                foreach (var e in cur.Animation.Events)
                    if (wrapped ? (e.Time > last || e.Time <= time) : (e.Time > last && e.Time <= time)) fired.Add(e);
                foreach (var e in fired.ToArray()) Event?.Invoke(this, i, e);
                cur.LastTime = cur.Time;
            }
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count || tracks[trackIndex] == null) return;
            End?.Invoke(this, trackIndex);
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            SetAnimation(trackIndex, Find(animationName), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var cur = Expand(trackIndex);
            if (cur != null) cur.next = null;
            var entry = NewEntry(animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) =>
            AddAnimation(trackIndex, Find(animationName), loop, delay);

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var entry = NewEntry(animation, loop);
            var last = Expand(trackIndex);
            if (last != null)
            {
                while (last.next != null) last = last.next;
                last.next = entry;
            }
            else tracks[trackIndex] = entry;
            if (delay <= 0) delay = last != null ? delay + last.EndTime - Data.GetMix(last.Animation, animation) : 0;
            entry.Delay = delay;
            return entry;
        }

        Animation Find(string name) =>
            Data.SkeletonData.FindAnimation(name) ?? throw new ArgumentException("Animation not found: " + name);

        static TrackEntry NewEntry(Animation a, bool loop) =>
            new TrackEntry { Animation = a ?? throw new ArgumentNullException("animation"), Loop = loop, EndTime = a.Duration };

        TrackEntry Expand(int index)
        {
            while (tracks.Count <= index) tracks.Add(null);
            return tracks[index];
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            if (Expand(index) != null) End?.Invoke(this, index);
            Expand(index);
            tracks[index] = entry;
        }
    }
}
