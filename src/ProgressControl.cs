using UnityEngine;

/// <summary>
/// The party's shared HP bar: the front bar jumps to the new HP, the follow bar drains behind it.
/// </summary>
public class ProgressControl : MonoBehaviour
{
    public UISlider totalHpBar;
    public UISprite totalHpBarForeSprite;
    public UISlider totalHpBarFollow;
    public UILabel currentHpLabel;
    public UILabel maxHpLabel;

    void Awake()
    {
        GameData.Instance.unitedHp = this;
    }

    public void SetUnitedHpProgressBar(string maxHp)
    {
        totalHpBar.value = 1f;
        totalHpBarFollow.value = 1f;
        currentHpLabel.text = maxHp;
        if (maxHpLabel != null)
        {
            maxHpLabel.text = maxHp;
        }
    }
}
