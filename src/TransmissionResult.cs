/*
 * Shows a transmission result. Create fills one set of labels with the character's stats before
 * the transmission and another with the stats after it, and stores the callback that
 * EnhanceResultEnd runs when the player finishes. Both sets use the same formatting and show skill
 * level 10 as MAX.
 */
using UnityEngine;



public class TransmissionResult : MonoBehaviour {
    [SerializeField]
    UILabel preAwakenCount;
    [SerializeField]
    UILabel preSkillLevel;
    [SerializeField]
    UILabel preHp;
    [SerializeField]
    UILabel preAttackDamage;
    [SerializeField]
    UILabel preBreakAttackDamage;

    [SerializeField]
    UILabel awakenCount;
    [SerializeField]
    UILabel skillLevel;
    [SerializeField]
    UILabel hp;
    [SerializeField]
    UILabel attackDamage;
    [SerializeField]
    UILabel breakAttackDamage;
    [SerializeField]
    UILabel resultInfo; 
    [SerializeField]
    GameObject skillUpImage;
    /// <summary>
    /// Callback type with no arguments, run when the result screen is dismissed.
    /// </summary>
    public delegate void TransmissionEnd();
    public TransmissionEnd transmissionEnd;

    public void Create(CharacterTransmissionInfo before, CharacterTransmissionInfo after, TransmissionEnd transmissionEndFunc)
    {
        BeforeCharacterInfo(before);
        AfterCharacterInfo(after);
        transmissionEnd = transmissionEndFunc;
    }
    /// <summary>
    /// 초월 과장 전
    /// </summary>
    /// <param name="beforeData"></param>
    public void BeforeCharacterInfo(CharacterTransmissionInfo beforeData)
    {
        preAwakenCount.text = beforeData.awakenCount.ToString();
        // Skill level 10 shows as MAX; any other value shows as its number.
        preSkillLevel.text = (beforeData.skillLevel != 10) ? beforeData.skillLevel.ToString() : "MAX";
        preHp.text = beforeData.HP.ToString();
        preAttackDamage.text = beforeData.attackDamage.ToString();
        preBreakAttackDamage.text = beforeData.breakAttackDamage.ToString();
    }
    /// <summary>
    /// 초월 과장 후
    /// </summary>
    /// <param name="afterData"></param>
    public void AfterCharacterInfo(CharacterTransmissionInfo afterData)
    {
        awakenCount.text = afterData.awakenCount.ToString();
        skillLevel.text = (afterData.skillLevel != 10) ? afterData.skillLevel.ToString() : "MAX";
        hp.text = afterData.HP.ToString();
        attackDamage.text = afterData.attackDamage.ToString();
        breakAttackDamage.text = afterData.breakAttackDamage.ToString();
    }
    /// <summary>
    /// Plays the OK sound, then runs the callback stored by Create. Create must have run first,
    /// because the delegate is called without a null check.
    /// </summary>
    public void EnhanceResultEnd()
    {
        SoundManager.Instance.OKSoundPlay();
        transmissionEnd();
    }
}
