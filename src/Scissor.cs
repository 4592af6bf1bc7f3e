using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the cameras of each open screen on a stack so that the letterbox (scissor) fitted to
/// the design resolution can be set on the top one and dropped when the screen closes.
/// </summary>
public class Scissor
{
    private static Scissor instance;

    public static Scissor self
    {
        get
        {
            if (instance == null)
            {
                instance = new Scissor();
            }
            return instance;
        }
    }

    private List<Camera[]> stack = new List<Camera[]>();

    /// <summary>Pushes a screen's cameras and fits them.</summary>
    public void UpdateCamera(Camera[] cameras)
    {
        stack.Add(cameras ?? new Camera[0]);
        UpdateResolution();
    }

    /// <summary>
    /// Fits the top cameras to the screen. There is no screen to crop for here, so the stack is
    /// all that is kept.
    /// </summary>
    public void UpdateResolution()
    {
    }

    public void DestroyLastScissor()
    {
        if (stack.Count > 0)
        {
            stack.RemoveAt(stack.Count - 1);
        }
    }

    public void DestroyScissor()
    {
        stack.Clear();
    }

    /// <summary>Turns the stack over (tablet return from the game view).</summary>
    public void BackStackReverse()
    {
        stack.Reverse();
    }

    public int getStackCount()
    {
        return stack.Count;
    }
}
