/*
 * Builds a player character's combat stats from a CharacterData table row, or from an inventory
 * item that first loads its row and then overrides it with owned values. The inventory path sets
 * the level and skill level and recomputes the skill cooldown. It also scales damage by the raid
 * power in raid games, then adds accessory bonuses. Awake gives every instance an empty attacker
 * list and 100 current HP before any Factory call.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield.StoryLink.Struct;
using Shield.InGame.Core;

public class Player_Character : Base_Character
{
    void Awake()
    {
        // Each instance starts with its own empty attacker list.
        Attacker = new List<GameObject>();

        // CurrentHP starts at 100 and is not changed by either Factory overload, which set maxHp
        // instead.
        CurrentHP = 100;
    }

    /////------------------------------------------------------
    /// <summary>
    /// 캐릭터 속성이 파일에서 읽은 것. 튜토리얼에서 사용함.
    /// 실제 게임 아님.
    /// Base_Character에 타입 체인 계산용 델리케이트가 있음.
    /// 차후에 델리게이트 수정하면 그때그때 게임에 반영함.
    /// 최초 델리게이트시 업그레이드 여부에 따라 원소 개수 정해짐.
    /// </summary>
    /// <param name="characterData"></param>
    /////------------------------------------------------------
    public void Factory(CharacterData characterData)
    {
        characterCategory = CharacterCategory.Player;
        templateId = characterData.templateId;
        maxHp = characterData.HP;
        // The cooldown comes from the main skill's table row, and the character starts with it
        // fully charged.
        maxSkillTurn = TableManager.Instance.GetDataByKey<SkillData>(characterData.mainSkillNo).maxSkillTurn;  
        currentSkillTurn = maxSkillTurn;
        attackCombo = characterData.attackCombo;
        attackDamage = characterData.attackDamage;
        breakAttackDamage = characterData.breakAttackDamage;
        characterName = characterData.characterName;
        characterLevel = characterData.currentLevel;
        // An animation of none falls back to skill for the main skill and skill_02 for the break
        // skill.
        mainSkillAnimation = (characterData.mainSkillAnimation != SkillAnimation.none ? characterData.mainSkillAnimation : SkillAnimation.skill);
        breakSkillAnimation = (characterData.breakSkillAnimation != SkillAnimation.none ? characterData.breakSkillAnimation : SkillAnimation.skill_02);
        breakSkillNo = characterData.breakSkillNo;
        mainSkillNo = characterData.mainSkillNo;
        leaderSkillNo = characterData.leaderSkillNo;
        normalSkillLevel = characterData.normalSkillLevel;
        characterProperties = characterData.characterProperties;
        normalAttackDistance = characterData.normalAttackDistance;
        skillAttackDistance = GetSkillDistanceData(characterData.templateId.ToString(), characterData.mainSkillAnimation);
        breakSkillAttackDistance = GetSkillDistanceData(characterData.templateId.ToString(), characterData.breakSkillAnimation);

        normalAttackSound = characterData.normalAttackSound;
        skillAttackSound = characterData.skillAttackSound;
        breakSkillSound = characterData.breakSkillSound;
        criticalRate = characterData.criticalRate;
        characterType = characterData.characterType;
        characterTargetType = characterData.characterTargetType;

        //타입 체인 계산용 델리게이트
        var calculator = new TypeChainCalculator(this);

        // typeCal takes the calculators of a TypeChainCalculator bound to this character, so later
        // chain calculations read this object's fields.
        typeCal = calculator.GetCalculators;

    }

    /////------------------------------------------------------
    /// <summary>
    /// 캐릭터 속성이 인벤토리에서 읽은 것. 튜토리얼 제외 게임에서 이거씀.
    /// 스킬 데이터의 경우 테이블에서 로드한 걸 레벨 보정 적용해서 가공한다. WaveStart.cs 참조.
    /// </summary>
    /// <param name="character"></param>
    /////------------------------------------------------------

    public void Factory(CharacterInventoryItem character)
    {
        // A null item or an empty templateId returns early and leaves every stat unset.
        if (character == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(character.templateId))
        {
            return;
        }

        var characterData = TableManager.Instance.GetDataByKey<CharacterData>(character.templateId);
        // Runs the table-based setup first; the lines below then overwrite HP, critical rate,
        // damage, level and cooldown with inventory values.
        Factory(characterData);     

        maxHp = character.HP;
        criticalRate = character.criticalRate;

        //레이드보스 인 경우 공격력에 보정 값을 곱함.게임 데이터의 power에서 복사.복사는 ShowResult.cs가서 보거나, GameData. requestResult. power로 보면됨.
        
        //미션 결과 요청하면 CommonCalculator.cs에서 파싱해서 넣어줌.
        if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Raidboss)
        {
            // In a raid both damages are multiplied by RaidData.Instance.power, so 100 damage with
            // power 2 becomes 200.
            attackDamage = character.attackDamage * RaidData.Instance.power;
            breakAttackDamage = character.breakAttackDamage * RaidData.Instance.power;
        }
        else
        {
            attackDamage = character.attackDamage;
            breakAttackDamage = character.breakAttackDamage;
        }

        characterLevel = character.level;
        normalSkillLevel = character.skillLevel;

        var skillData = TableManager.Instance.GetDataByKey<SkillData>(characterData.mainSkillNo);

        // For skillLvType 1, the cooldown is cut by the skill level's entry. For example, a base
        // of 8 at skill level 3 with skillIncreaseValue[2] = 2 gives 6. The skill level must be at
        // least 1 and within the array.
        if (skillData.skillLvType == 1)
        {
            maxSkillTurn = skillData.maxSkillTurn - (int)skillData.skillIncreaseValue[normalSkillLevel - 1];
        }
        else
        {
            maxSkillTurn = skillData.maxSkillTurn;
        }

        // Resets the current cooldown to the recomputed maximum.
        currentSkillTurn = maxSkillTurn;

        // Bonuses are added last, so the damage bonuses are computed from the raid-scaled values.
        // The HP bonus is computed from the inventory HP.
        maxHp += character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.HP, character.HP);
        attackDamage += character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.attackDamage, attackDamage);
        breakAttackDamage += character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.breakAttackDamage, breakAttackDamage);
        criticalRate += character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.criticalRate, criticalRate);
    }
}
