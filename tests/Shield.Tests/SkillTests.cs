using System;
using System.Linq;
using Shield.InGame.Character;
using Shield.InGame.Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using SkillType = Shield.InGame.Skill.Skill.SkillType;

namespace Shield.Tests
{
    /// <summary>
    /// Skills swiped by hand in the first story mission's battle (the party ken, rei, toki (a heal
    /// type), rao and the companion; wave 1 one thug), applied through AmountEffect.
    /// </summary>
    [Collection("engine")]
    public class SkillTests
    {
        static readonly string[] ToBattle = Play.NewAccount.Concat(Play.ToMission).ToArray();
        static Player_Character Slot(int slot) => GameData.Instance.player[slot].GetComponent<Player_Character>();

        static Enemy_Character Thug() => GameData.Instance.enemyData.Single(e => e != null && e.GetComponent<Base_Character>().CurrentHP > 0).GetComponent<Enemy_Character>();

        /// <summary>
        /// `first` runs on the first frame (a test may change the tables there); at the first player
        /// turn that takes taps, `ready` sets the scene, the slot's skill turn is brought to 0 and its
        /// button swiped; then `step` runs each frame until it returns true.
        /// </summary>
        static string Swipe(int slot, Action ready, Func<bool> step, int frames = 6000, Action first = null)
        {
            Play.Companion();
            bool set = false, swiped = false;
            return Play.Run(ToBattle, l =>
            {
                first?.Invoke();
                first = null;
                if (swiped) return step();
                if (UnityEngine.Object.FindObjectOfType<Battle>() == null || GameData.Instance.turnState != GameData.TurnState.PlayerTurn
                    || !GameData.Instance.playerButtons[slot].isEnabled) return false;
                if (!set) ready();
                set = true;
                Slot(slot).currentSkillTurn = 0;
                Runner.Tap("CharacterButton" + (slot + 1) + "/SlingButton.Sling");
                swiped = Slot(slot).GetComponent<Player_Controller>()?.useAttackTypes == Character_Controller.UseAttackType.Skill;
                return false;
            }, frames: frames);
        }

        [Fact]
        public void ABreakDamageSkillTakesItsPowerFromEachEnemysHPAndAddsItToItsBreakGaugeEachTimesThatEnemysMultiplier()
        {
            // rei's main skill: break damage on every enemy. The first wave holds the second's two enemies,
            // which take hits at half again and break at half (as debuffs leave them).
            Base_Character[] enemies = null;
            int[] hp = null;
            int power = 0;
            Swipe(1, () =>
            {
                enemies = GameData.Instance.enemyData.Select(e => e?.GetComponent<Base_Character>()).Where(e => e != null && e.CurrentHP > 0).ToArray();
                foreach (Base_Character enemy in enemies)
                {
                    enemy.skillHitDamage = 0.5f;
                    enemy.breakSkillAttackDamage = -0.5f;
                }
                hp = enemies.Select(e => e.CurrentHP).ToArray();
                power = Slot(1).attackDamage;
            }, () => enemies[0].CurrentHP != hp[0], first: () =>
            {
                EnemyWaveData wave = TableManager.Instance.GetDataByKey<EnemyWaveData>("1"), second = TableManager.Instance.GetDataByKey<EnemyWaveData>("2");
                wave.wave = second.wave;
                wave.formationNumber = second.formationNumber;
            });
            Assert.Equal(2, enemies.Length);
            Assert.Equal(hp.Select(h => h - (int)(power * 1.5f)), enemies.Select(e => e.CurrentHP));
            Assert.All(enemies, e => Assert.Equal((int)(power * 0.5f), e.CurrentBreakValue));
            Assert.Equal(GameData.Instance.unitedCharacter.maxHp, GameData.Instance.unitedCharacter.CurrentHP);
        }

        [Fact]
        public void AHealSkillAndAHealersNormalAttackHealTheUnitedCharacter()
        {
            // toki's main skill made a heal on the own side; the party has lost 1000 HP.
            Base_Character united = null;
            int hp = 0, power = 0, skillHealed = 0;
            Swipe(2, () =>
            {
                SkillData skill = TableManager.Instance.GetDataByKey<SkillData>(Slot(2).mainSkillNo);
                skill.skillType = (int)SkillType.Heal;
                skill.targetType = (int)Shield.InGame.Skill.Target.TargetType.AGoonAll;
                united = GameData.Instance.unitedCharacter;
                united.CurrentHP -= 1000;
                hp = united.CurrentHP;
                power = Slot(2).attackDamage;
            }, () =>
            {
                if (skillHealed == 0 && united.CurrentHP != hp)
                {
                    skillHealed = united.CurrentHP - hp;
                    hp = united.CurrentHP;
                }
                // The skill leaves the healer's button in use: its normal attack (HealCalculater: attack over the combo's hits).
                if (skillHealed != 0 && Slot(2).GetComponent<Player_Controller>() == null) Runner.Tap("ButtonListener.button_click:CharacterButton3");
                return skillHealed != 0 && united.CurrentHP != hp;
            });
            Assert.Equal(power, skillHealed);
            Assert.Equal(Slot(2).attackDamage / Slot(2).attackCombo, united.CurrentHP - hp);
        }

        [Fact]
        public void AnAttackPowerBuffRaisesTheSkillAttackDamageOfEachPartyMemberFromTheNextTurn()
        {
            // ken's main skill made a buff of the own side's attack power; the party then fights on in auto mode.
            bool auto = false;
            Swipe(0, () =>
            {
                SkillData skill = TableManager.Instance.GetDataByKey<SkillData>(Slot(0).mainSkillNo);
                skill.skillCategory = (int)Shield.InGame.Skill.Skill.SkillCategroy.Buff;
                skill.skillType = (int)SkillType.AGoonAttackPowerIncrease;
                skill.targetType = (int)Shield.InGame.Skill.Target.TargetType.AGoonAll;
            }, () =>
            {
                if (!auto && Slot(0).GetComponent<Player_Controller>() == null) auto = Runner.Tap("ButtonListener.AutoMode:AutoSprite");
                return GameData.Instance.player.Any(p => p != null && p.GetComponent<Base_Character>().skillAttackDamage != 0);
            });
            Assert.All(GameData.Instance.player.Where(p => p != null), p => Assert.Equal(0.2f, p.GetComponent<Base_Character>().skillAttackDamage));
            Assert.Equal(0f, Thug().skillAttackDamage);
            Assert.Equal("attackdamage_up", GameObject.Find("PlayerBuff").GetComponent<UISprite>().spriteName);
        }
    }
}
