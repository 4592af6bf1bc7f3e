using System.Collections;
using UnityEngine;

/// <summary>
/// One reward row of a result or reward popup: the item icon and its amount. A row made to wait
/// shows itself after its delay once StartAnimation runs.
/// </summary>
public class ResultItem : MonoBehaviour
{
    public enum Step
    {
        Ready,
        Waiting,
        ItemShowed
    }

    [SerializeField]
    ItemTemplate itemTemplate;
    [SerializeField]
    UILabel amountLabel;

    public Step step { get; private set; }

    float delay;

    public void Init(RewardData reward, float delay = 0f, bool showNow = true)
    {
        this.delay = delay;
        if (itemTemplate != null)
        {
            itemTemplate.SetRewardItem(reward);
        }
        if (amountLabel != null)
        {
            amountLabel.text = "x" + reward.amount;
        }
        if (showNow)
        {
            ShowItem();
        }
        else
        {
            step = Step.Ready;
            SetVisible(false);
        }
    }

    public void StartAnimation()
    {
        if (step != Step.Ready)
        {
            return;
        }
        step = Step.Waiting;
        StartCoroutine(ShowAfterDelay());
    }

    IEnumerator ShowAfterDelay()
    {
        // The result screen pauses game time: the delay runs on real time.
        for (float t = 0f; t < delay; t += Time.unscaledDeltaTime)
            yield return null;
        ShowItem();
    }

    public void ShowItem()
    {
        StopAllCoroutines();
        SetVisible(true);
        step = Step.ItemShowed;
    }

    void SetVisible(bool visible)
    {
        if (itemTemplate != null)
        {
            itemTemplate.gameObject.SetActive(visible);
        }
        if (amountLabel != null)
        {
            amountLabel.gameObject.SetActive(visible);
        }
    }
}
