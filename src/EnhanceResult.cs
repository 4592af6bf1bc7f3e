/*
 * Fills the enhancement result popup with before and after stats, flags a change in skill level,
 * animates the experience bar and hands control back through a stored callback. Create has to run
 * first. CompareSkillLevel reads the labels that the two info methods set, and EnhanceResultEnd
 * invokes the callback that Create saved.
 */
using System.Collections;
using UnityEngine;

public class EnhanceResult : MonoBehaviour
{
    public delegate void EnhanceEnd();
    
    [SerializeField]
    private UILabel beforeLevel;
    [SerializeField]
    private UILabel beforeSkillLevel;
    [SerializeField]
    private UILabel beforeHP;
    [SerializeField]
    private UILabel beforeAttack;
    [SerializeField]
    private UILabel beforeBreakAttack;
    [SerializeField]
    private UILabel afterLevel;
    [SerializeField]
    private UILabel afterSkillLevel;
    [SerializeField]
    private UILabel afterHP;
    [SerializeField]
    private UILabel afterAttack;
    [SerializeField]
    private UILabel afterBreakAttack;
    [SerializeField]
    private UIProgressBar uiProgressBar;
    [SerializeField]
    private GameObject skillLevelUpImageObject;
                
    public EnhanceResult.EnhanceEnd enhanceEnd;
    
    public void Create(CharacterEnhanceInfo before, CharacterEnhanceInfo after, EnhanceResult.EnhanceEnd enhanceEndFunc)
    {
        this.BeforeCharacterInfo(before);
        this.AfterCharacterInfo(after);
        this.CompareSkillLevel();
        this.enhanceEnd = enhanceEndFunc;
    }

    public void BeforeCharacterInfo(CharacterEnhanceInfo characterEnhanceInfo)
    {
        this.beforeLevel.text = characterEnhanceInfo.level.ToString();
        this.beforeHP.text = characterEnhanceInfo.hp.ToString();
        this.beforeAttack.text = characterEnhanceInfo.attackDamage.ToString();
        // Skill level 10 is shown as MAX, and any other value as its number.
        this.beforeSkillLevel.text = ((characterEnhanceInfo.skillLevel != 10) ? characterEnhanceInfo.skillLevel.ToString() : "MAX");
        this.beforeBreakAttack.text = characterEnhanceInfo.breakAttackDamage.ToString();

    }
    
    public void AfterCharacterInfo(CharacterEnhanceInfo characterEnhanceInfo)
    {
        this.afterLevel.text = characterEnhanceInfo.level.ToString();
        this.afterHP.text = characterEnhanceInfo.hp.ToString();
        this.afterAttack.text = characterEnhanceInfo.attackDamage.ToString();
        this.afterSkillLevel.text = ((characterEnhanceInfo.skillLevel != 10) ? characterEnhanceInfo.skillLevel.ToString() : "MAX");
        this.afterBreakAttack.text = characterEnhanceInfo.breakAttackDamage.ToString();
    }
    
    public void CompareSkillLevel()
    {
        // The comparison uses the displayed text, so going from 9 to MAX counts as a change. The
        // image is switched on here and never switched off.
        if (this.beforeSkillLevel.text != this.afterSkillLevel.text)
        {
            this.skillLevelUpImageObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Runs one full 0-to-1 sweep per level gained, then sets the bar to currentExpPercentage and
    /// stops the SE_0005 sound. Example: a loopCount of 2 sweeps twice, each sweep in 0.1 steps
    /// with a 0.01 s wait between steps.
    /// </summary>
    public IEnumerator ProgressBarAnimation(int loopCount, float currentExpPercentage)
    {
        this.uiProgressBar.value = 0f;
        int count = 0;
        while (count < loopCount)
        {
            while (this.uiProgressBar.value < 1f)
            {
                this.uiProgressBar.value += 0.1f;
                yield return new WaitForSeconds(0.01f);
            }
            this.uiProgressBar.value = 0f;
            count++;
        }
        // After one 0.1 step and a pause, the bar is set straight to currentExpPercentage. If the
        // bar already meets that value, the loop is skipped.
        while(uiProgressBar.value < currentExpPercentage)
        {
            this.uiProgressBar.value += 0.1f;
            yield return new WaitForSeconds(0.01f);
            this.uiProgressBar.value = currentExpPercentage;            
        }
        yield return null;
        SoundManager.Instance.Stop(Shield.EnumSet.SoundType.SE, "SE_0005");
    }

    /// <summary>
    /// Plays the OK sound, then calls the callback given to Create, so Create must have run before
    /// this.
    /// </summary>
    public void EnhanceResultEnd()
    {
        SoundManager.Instance.OKSoundPlay();
        this.enhanceEnd.Invoke();
    }
}
