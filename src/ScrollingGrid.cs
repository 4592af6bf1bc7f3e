using UnityEngine;

/// <summary>
/// The lobby's card carousel: its children stand cellWidth apart in a row and slide with drags;
/// on release the row snaps to the card nearest the centre, or one card on when the drag went
/// past dragThreshold. Cards shrink with their distance from the centre.
/// </summary>
public class ScrollingGrid : MonoBehaviour
{
    public float cellWidth = 400f;
    public float minScale = 0.7f;
    public float dragThreshold = 20f;

    private float offset;
    private float pressOffset;
    private bool pressed;

    public int CurrentIndex
    {
        get { return System.Math.Clamp(Mathf.RoundToInt(-offset / cellWidth), 0, System.Math.Max(0, transform.childCount - 1)); }
    }

    /// <summary>
    /// Pressing keeps the start of the drag; releasing snaps. delay is not used here.
    /// </summary>
    public void Press(bool isPressed, float delay)
    {
        if (isPressed)
        {
            pressed = true;
            pressOffset = offset;
            return;
        }
        if (!pressed)
        {
            return;
        }
        pressed = false;
        float moved = offset - pressOffset;
        int start = System.Math.Clamp(Mathf.RoundToInt(-pressOffset / cellWidth), 0, System.Math.Max(0, transform.childCount - 1));
        int index = CurrentIndex;
        if (index == start && Mathf.Abs(moved) >= dragThreshold)
        {
            index = System.Math.Clamp(start + (moved < 0 ? 1 : -1), 0, System.Math.Max(0, transform.childCount - 1));
        }
        MoveTo(index);
    }

    public void Drag(Vector2 delta)
    {
        if (!pressed)
        {
            return;
        }
        offset += delta.x;
        UpdateChildScale();
    }

    public void MoveTo(int index)
    {
        offset = -index * cellWidth;
        UpdateChildScale();
    }

    /// <summary>
    /// Lays the children out around the current offset and scales each by its distance from the
    /// centre: 1 at the centre, minScale one card away and beyond.
    /// </summary>
    public void UpdateChildScale()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float x = i * cellWidth + offset;
            child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
            float t = System.Math.Clamp(Mathf.Abs(x) / cellWidth, 0f, 1f);
            child.localScale = Vector3.one * (1f + (minScale - 1f) * t);
        }
    }
}
