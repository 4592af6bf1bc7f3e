/*
 * Backs the options panel: music and effect volume sliders, the screen-sleep toggle and the
 * language picker. Awake loads each setting from PlayerPrefs into its control and reapplies it.
 * Later changes are written back to PlayerPrefs and applied at once through SoundManager,
 * Screen.sleepTimeout or Locale.
 */
using UnityEngine;
using Shield;
using Shield.EnumSet;
using Shield.Setting;

public class CommonOptions : MonoBehaviour
{
    #region UNITY
    [SerializeField]UISlider BGMSoundSlider;
    [SerializeField]UISlider effectSoundSlider;

    [SerializeField]ButtonColorManager blockScreenSleepBCM;

    [SerializeField]UIPopupList languageSelectPopupList;
    [SerializeField]UILabel currentLanguageLabel;
    #endregion
    void Awake()
    {
        // Volume is stored and applied only when a drag finishes, not while dragging; unset keys
        // start at 0.3 for music and 0.5 for effects.
        BGMSoundSlider.onDragFinished = OnChangeBGMSoundVolume;
        BGMSoundSlider.value = PlayerPrefs.GetFloat("BGMSoundVolume", 0.3f);
        
        effectSoundSlider.onDragFinished = OnChangeEffectSoundVolume;
        effectSoundSlider.value = PlayerPrefs.GetFloat("EffectSoundVolume", 0.5f);

        // Defaults to ON when nothing is stored; the ON or OFF method then rewrites the same
        // value, applies the sleep timeout and recolors the buttons.
        State onOff = StringToEnumConverter.Convert<State>(PlayerPrefs.GetString("ScreenNeverSleep", State.ON.ToString()), true);
        if (onOff == State.ON)
        {
            ScreenNeverSleepON();
        }
        else
        {
            ScreenNeverSleepOFF();
        }

        // Assigning the current locale here also saves it and syncs the popup list and the label
        // with it.
        currentLocale = Locale.CurrentLocalString;
    }

    void OnChangeBGMSoundVolume()
    {
        PlayerPrefs.SetFloat("BGMSoundVolume", BGMSoundSlider.value);
        SoundManager.Instance.SetVolume(SoundType.BGM, BGMSoundSlider.value);
    }

    void OnChangeEffectSoundVolume()
    {
        PlayerPrefs.SetFloat("EffectSoundVolume", effectSoundSlider.value);
        SoundManager.Instance.SetVolume(SoundType.SE, effectSoundSlider.value);
    }

    public void ScreenNeverSleepON()
    {
        PlayerPrefs.SetString("ScreenNeverSleep", State.ON.ToString());
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        blockScreenSleepBCM.SetButtonColors(State.ON);
    }

    public void ScreenNeverSleepOFF()
    {
        PlayerPrefs.SetString("ScreenNeverSleep", State.OFF.ToString());
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        blockScreenSleepBCM.SetButtonColors(State.OFF);
    }

    /// <summary>
    /// Write-only: each assignment saves the locale through Locale and mirrors it into the popup
    /// list and the label.
    /// </summary>
    private string currentLocale
    {
        set
        {
            Locale.ChangeAndSaveLocale(value);
            languageSelectPopupList.value = value;
            currentLanguageLabel.text = value;
        }
    }

    public void OnChangeLocale()
    {
        // Skips the save when the popup already shows the active locale.
        if (Locale.CurrentLocalString != languageSelectPopupList.value)
        {
            currentLocale = languageSelectPopupList.value;
        }
    }
}
