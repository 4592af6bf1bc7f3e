// Stand-in for NGUI (Tasharen) EventDelegate: a callback kept in the event lists of widgets and tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }

    public bool isValid => mCallback != null;

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public override string ToString() => mCallback == null ? "[delegate]" : mCallback.Method.DeclaringType?.Name + "/" + mCallback.Method.Name;

    // Runs each delegate; an entry may change the list while it runs, as in NGUI.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { Debug.LogError(ex.InnerException ?? ex); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    /// <summary>
    /// A null list gives null here with no message, while NGUI also logs a warning.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.mCallback == callback) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    /// <summary>
    /// This adds ev itself and overwrites its oneShot, while NGUI adds a copy with the given
    /// oneShot and leaves ev as it was.
    /// </summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot = false)
    {
        if (list == null || ev == null) return;
        if (!list.Contains(ev)) { ev.oneShot = oneShot; list.Add(ev); }
    }
}
