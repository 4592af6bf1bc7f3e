/*
 * Shows the account nickname, level and experience progress. The nickname is read once in Awake
 * and not refreshed. Level and experience each subscribe to a reactive copy of the account value
 * only when their widget is assigned, and OnDisable disposes them under the same checks.
 */
using UnityEngine;
using Shield;
using UniRx;

public class QuickLevel : MonoBehaviour
{
    public UILabel nickname;
    public UILabel level;
    public UISlider progressbar;

    ReactiveProperty<int> rxLevel;
    ReactiveProperty<long> rxExp;

    void Awake()
    {
        nickname.text = AccountManager.Instance.Account.nickname;
    }

    private void OnEnable()
    {
        if (level != null)
        {
            rxLevel = AccountManager.Instance.Account.level.ToReactiveProperty();
            rxLevel.Subscribe((int level) => UpdateLevel(level));
        }
        if (progressbar != null)
        {
            rxExp = AccountManager.Instance.Account.EXP.ToReactiveProperty();
            rxExp.Subscribe((long Exp) => {
                // CapacityCheck turns the raw experience into the slider value.
                float progress = CapacityCheck.getCurrentUserExpPercentage(Exp);
                UpdateExp(progress);
            });
        }
    }
    private void OnDisable()
    {
        if (level != null)
        {
            rxLevel.Dispose();
        }
        if (progressbar != null)
        {
            rxExp.Dispose();
        }
    }

    public void UpdateLevel(int lv)
    {
        level.text = lv.ToString();
    }

    public void UpdateExp(float progress)
    {
        progressbar.value = progress;
    }
}
