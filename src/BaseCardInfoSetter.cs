/*
 * Fills optional labels and an experience bar with a character inventory item's stats, or blanks
 * them when there is no item. Init clears every reference that is assigned and can hide the
 * containers of the four stat labels; SetBaseCardInformation looks up the display name in the
 * character table by template id.
 */
using UnityEngine;

public class BaseCardInfoSetter : MonoBehaviour
{
    public UILabel name;
    public UILabel level;
    public UILabel hp;
    public UILabel attackDamage;
    public UILabel skillDamage;
    public UILabel breakAttackDamage;
    public UIProgressBar EXPProgressBar;

    public void Init(bool hideZeroValue = false)
    {
        if(name != null)
        {
            name.text = string.Empty;            
        }
        if(level != null)
        {
            level.text = string.Empty;
        }
        if(hp != null)
        {
            hp.text = string.Empty;
        }
        if(attackDamage != null)
        {
            attackDamage.text = string.Empty;
        }
        if(skillDamage != null)
        {
            skillDamage.text = string.Empty;
        }
        if(breakAttackDamage != null)
        {
            breakAttackDamage.text = string.Empty;
        }
        if(EXPProgressBar != null)
        {
            EXPProgressBar.value = 0.0f;
        }
        
        // Hiding deactivates each stat label's parent object whatever its text, and a later
        // Init(false) does not reactivate it.
        if(hideZeroValue)
        {
            HideZeroValue(hp);
            HideZeroValue(attackDamage);
            HideZeroValue(skillDamage);
            HideZeroValue(breakAttackDamage);
        }
    }

    public void SetBaseCardInformation(CharacterInventoryItem item = null)
    {
        // A null item or an empty templateId falls back to Init with its defaults, so the labels
        // are blanked but stay visible.
        if(item == null || string.IsNullOrEmpty(item.templateId))
        {
            Init();
            return;
        }

        CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(item.templateId);
        // These assignments skip null checks, so name, level, hp, attackDamage and EXPProgressBar
        // must be assigned whenever an item is given; skillDamage and breakAttackDamage are left
        // untouched.
        name.text = characterData.displayName[Locale.GetCurrentLanguageCodeint()];
        level.text = item.level.ToString();
        hp.text = item.HP.ToString();
        attackDamage.text = item.attackDamage.ToString();
        EXPProgressBar.value = CapacityCheck.getCurrentCharacterExpPercentage(item);
    }

    private void HideZeroValue(UILabel targetLabel)
    {
        if(targetLabel != null)
        {
            targetLabel.transform.parent.gameObject.SetActive(false);
        }
    }
}
