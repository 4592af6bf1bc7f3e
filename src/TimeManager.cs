using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game speed in battle: normal, twice, slowed or paused. Pauses nest: each Pause is undone by
/// one Restore, and the speed from before the first Pause comes back with the last Restore.
/// </summary>
public class TimeManager
{
    public enum TimeState
    {
        Normal,
        Twice,
        Slow,
        Paused
    }

    private static TimeManager instance;

    public static TimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TimeManager();
            }
            return instance;
        }
    }

    public TimeState currentState { get; private set; }

    private TimeState stateBeforePause = TimeState.Normal;
    private float scaleBeforePause = 1f;
    private readonly List<object> pausedObjects = new List<object>();

    private TimeManager()
    {
        currentState = TimeState.Normal;
    }

    /// <summary>Back to normal speed with nothing paused, at the start of a battle.</summary>
    public void InitializeInBattle()
    {
        pausedObjects.Clear();
        Set(TimeState.Normal, 1f);
    }

    public void NormalSpeed()
    {
        Set(TimeState.Normal, 1f);
    }

    public void TwiceSpeed()
    {
        Set(TimeState.Twice, 2f);
    }

    /// <summary>
    /// Slows the game to scale; relative scales the current speed instead of normal speed.
    /// </summary>
    public void Slow(float scale, bool relative)
    {
        Set(TimeState.Slow, relative ? Time.timeScale * scale : scale);
    }

    /// <summary>Normal speed for the tutorial, dropping any pause still held.</summary>
    public void TutorialNormalSpeed()
    {
        Set(TimeState.Normal, 1f);
    }

    /// <summary>Stops game time; pausedBy (may be null) is only counted.</summary>
    public void Pause(object pausedBy = null)
    {
        if (pausedObjects.Count == 0)
        {
            stateBeforePause = currentState == TimeState.Paused ? TimeState.Normal : currentState;
            scaleBeforePause = currentState == TimeState.Paused ? 1f : Time.timeScale;
        }
        pausedObjects.Add(pausedBy);
        Set(TimeState.Paused, 0f);
    }

    public void Restore()
    {
        if (pausedObjects.Count > 0)
        {
            pausedObjects.RemoveAt(pausedObjects.Count - 1);
            if (pausedObjects.Count == 0)
            {
                Set(stateBeforePause, scaleBeforePause);
            }
        }
    }

    /// <summary>A pause held by an object (a popup); the tutorial's null pauses stop time but not taps.</summary>
    public bool ExistPausedObject()
    {
        return pausedObjects.Exists(o => o != null);
    }

    void Set(TimeState state, float scale)
    {
        if (state != TimeState.Paused)
        {
            // Setting a speed ends every pause (leaving a battle resets the speed this way).
            pausedObjects.Clear();
        }
        currentState = state;
        Time.timeScale = scale;
    }
}
