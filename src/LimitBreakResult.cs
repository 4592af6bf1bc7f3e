/*
 * Fills a result popup with a character's level, level cap, slot count and slot cap before and
 * after a limit break. It then builds a summary text and calls back when the player closes the
 * popup. MakeResultText parses the slot labels written by the two info methods, so Create runs
 * them in that order.
 */
using UnityEngine;
using System.Text;

public class LimitBreakResult : MonoBehaviour {

    [SerializeField]
    UILabel preLevel;
    [SerializeField]
    UILabel preLimitLevel;
    [SerializeField]
    UILabel preSlot;
    [SerializeField]
    UILabel preLimitSlot;

    [SerializeField]
    UILabel level;
    [SerializeField]
    UILabel limitLevel;
    [SerializeField]
    UILabel slot;
    [SerializeField]
    UILabel limitSlot;
    [SerializeField]
    UILabel resultInfo;


    public delegate void EnhanceEnd();
    public EnhanceEnd enhanceEnd;

    public void Create(CharacterLimitBreakInfo before, CharacterLimitBreakInfo after, EnhanceEnd enhanceEndFunc)
    {
        BeforeCharacterInfo(before);
        AfterCharacterInfo(after);
        MakeResultText();

        // Stored after the labels are filled. It stays null until Create runs, and
        // EnhanceResultEnd invokes it.
        enhanceEnd = enhanceEndFunc;
    }

    public void BeforeCharacterInfo(CharacterLimitBreakInfo characterEnhanceInfo)
    {
        preLevel.text = characterEnhanceInfo.level.ToString();
        preLimitLevel.text = characterEnhanceInfo.limitLevel.ToString();

        preSlot.text = characterEnhanceInfo.slot.ToString();
        preLimitSlot.text = characterEnhanceInfo.limitSlot.ToString();
    }

    public void AfterCharacterInfo(CharacterLimitBreakInfo characterEnhanceInfo)
    {
        level.text = characterEnhanceInfo.level.ToString();
        limitLevel.text = characterEnhanceInfo.limitLevel.ToString();

        slot.text = characterEnhanceInfo.slot.ToString();
        limitSlot.text = characterEnhanceInfo.limitSlot.ToString();
    }

    public void MakeResultText()
    {
        StringBuilder tempSB = new StringBuilder();

        // The first line is always added.
        tempSB.Append("最大レベル上昇!!");

        // Compares the parsed slot label texts, so both labels must already hold integer strings.
        // The second line is added only when the slot count rose, for example from 1 to 2.
        if (int.Parse(preSlot.text) < int.Parse(slot.text))
        {
            tempSB.Append("\n");

            tempSB.Append("アクセサリースロット開放!!");
        }

        resultInfo.text = tempSB.ToString();
    }

    public void EnhanceResultEnd()
    {
        SoundManager.Instance.OKSoundPlay();
        // The sound plays before control returns to the caller; LimitBreakScene passes SeekObject
        // here.
        enhanceEnd();
    }

}

/// <summary>
/// An immutable snapshot of the four values shown in the result popup.
/// </summary>
public class CharacterLimitBreakInfo
{
    public readonly int level;
    public readonly int limitLevel;
    public readonly int slot;
    public readonly int limitSlot;

    public CharacterLimitBreakInfo(int level, int limitLevel, int slot, int limitSlot)
    {
        this.level = level;
        this.limitLevel = limitLevel;
        this.slot = slot;
        this.limitSlot = limitSlot;
    }
}
