/*
 * Age selection popup for purchase limits. Init fills the three range labels, and each age button
 * records a range and opens a confirm dialog. Confirming stores the range per nickname together
 * with the current month, and PurchaseStonePopup and PurchaseStoneElement read both back.
 */
using Shield.Dialog;
using System;
using UnityEngine;

public class SelectAgePopup : MonoBehaviour {
    #region UNITY
    public UILabel Age20Label;
    public UILabel Age16And19Label;
    public UILabel Age16Label;
    #endregion

    /// <summary>
    /// Holds the no-limit range until a button is pressed.
    /// </summary>
    AgeRange userAge = AgeRange.MoreThan20Age;

    #region Public Method
    public void Init()
    {
        Age20Label.text = "[" + Localization.Get("NoLimit") + "]";
        Age16And19Label.text = "[" + Localization.Get("20000Yen/Month") + "]";
        Age16Label.text = "[" + Localization.Get("5000Yen/Month") + "]";
    }

    //OKを押したら年齢を記録してウィンドウを閉じます。
    public void SetAge()
    {
        PlayerPrefs.SetInt(AccountManager.Instance.Account.nickname + "_UserAge", (int)userAge);
        PlayerPrefs.SetInt("AgeSavedMonth", DateTime.Now.Month);
        Close();
    }

    public void ShowConfirmDialog()
    {
        string cashLimit = string.Empty;

        if (userAge == AgeRange.MoreThan20Age)
        {
            cashLimit = Age20Label.text;
        }
        else if (userAge == AgeRange.Between16And19Age)
        {
            cashLimit = Age16And19Label.text;
        }
        else if (userAge == AgeRange.LessThan16Age)
        {
            cashLimit = Age16Label.text;
        }

        // The localized template's ^UserAge placeholder gets the localized range name, and
        // ^CashLimit gets the bracketed label text.
        string content = Localization.Get("SelectAgeConfirmContext").Replace("^UserAge", Localization.Get(userAge.ToString())).Replace("^CashLimit", cashLimit);

        new DialogTools("SelectAgeConfirmTitle", content, DialogType.Confirm, SetAge);
    }

    public void Close()
    {
        Destroy(this.gameObject);
    }

    public void OnAge20Button()
    {
        userAge = AgeRange.MoreThan20Age;
        ShowConfirmDialog();
    }

    public void OnAge16And19Button()
    {
        userAge = AgeRange.Between16And19Age;
        ShowConfirmDialog();
    }

    public void OnAge16Button()
    {
        userAge = AgeRange.LessThan16Age;
        ShowConfirmDialog();
    }

    /// <summary>
    /// The values start at 1, so a stored 0 means no answer has been given.
    /// </summary>
    public enum AgeRange : int
    {
        MoreThan20Age = 1,
        Between16And19Age = 2,
        LessThan16Age = 3
    }
    #endregion
}
