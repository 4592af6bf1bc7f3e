using UnityEngine;

/// <summary>
/// Counts the number on this object's label up (or down) from a start value to a target.
/// </summary>
public class Dororo : MonoBehaviour
{
    public float duration = 1f;

    private long from;
    private long target;
    private float elapsed;
    private UILabel label;

    public void Init(long from, long target)
    {
        this.from = from;
        this.target = target;
        elapsed = 0f;
        label = GetComponent<UILabel>();
        Show(from);
    }

    void Update()
    {
        if (checkTarget())
        {
            return;
        }
        elapsed += Time.deltaTime;
        Show(elapsed >= duration ? target : from + (long)((target - from) * (elapsed / duration)));
    }

    public void skip()
    {
        elapsed = duration;
        Show(target);
    }

    public bool checkTarget()
    {
        return elapsed >= duration;
    }

    private void Show(long value)
    {
        if (label != null)
        {
            label.text = value.ToString();
        }
    }
}
