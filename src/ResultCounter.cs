using UnityEngine;

/// <summary>
/// A result screen number that counts up to its target on a label, a few frames long.
/// </summary>
public class ResultCounter : MonoBehaviour
{
    const int COUNT_FRAMES = 30;

    [SerializeField]
    protected UILabel valueLabel;

    public int nowPointValue;
    public int targetPointValue;
    public bool updateEnd = true;

    int step = 1;

    public virtual void Init(int value)
    {
        nowPointValue = 0;
        targetPointValue = 0;
        updateEnd = true;
        Draw();
    }

    /// <summary>
    /// Starts counting from the shown value up by add.
    /// </summary>
    public void Update_Count(int add)
    {
        targetPointValue = nowPointValue + add;
        step = System.Math.Max(1, add / COUNT_FRAMES);
        updateEnd = nowPointValue >= targetPointValue;
    }

    /// <summary>
    /// Shows the target at once.
    /// </summary>
    public void skip()
    {
        nowPointValue = targetPointValue;
        updateEnd = true;
        Draw();
    }

    void Update()
    {
        if (updateEnd)
        {
            return;
        }
        nowPointValue = System.Math.Min(nowPointValue + step, targetPointValue);
        updateEnd = nowPointValue >= targetPointValue;
        Draw();
    }

    void Draw()
    {
        if (valueLabel != null)
        {
            valueLabel.text = nowPointValue.ToString();
        }
    }
}
