/*
 * Queues skill effects that last several turns and replays them each turn. AddElement puts an
 * element into one of 15 per-turn slots and adds its buff icons. ApplyTurnElementList is called
 * once per turn: during the player turn it first clears the icons, then runs every queued list
 * through ApplyElement and moves it one slot closer to slot 0. A list in slot 0 is applied once
 * more and then emptied. ApplyElement runs buff skills only in the player turn, and other skills
 * only in the turn of the side that cast them, with DrawDamage showing the HP lost.
 */
using System.Collections.Generic;
using Shield.InGame.Character;
using UnityEngine;

namespace Shield.InGame.Skill
{
    public class TurnController
    {
        /// <summary>
        /// Slot i holds the elements still due for i + 1 more applications; a null slot means
        /// nothing is queued there.
        /// </summary>
        List<TurnElement>[] turnElements;
        List<TurnElement> turnElement;

        public TurnController()
        {
            turnElements = new List<TurnElement>[15];
        }

        public bool ApplyElement(List<TurnElement> elementlist)
        {
            if (elementlist.Count > 0)
            {
                foreach (TurnElement element in elementlist)
                {
                    Skill skill = new Skill();
                    // Buff elements refresh their targets' buff icons and act only in the player
                    // turn. The first target's category decides between the player icon bar and
                    // each enemy's bar, so targetCharacters must not be empty.
                    if (element.skilldata.skillCategory == (int)Skill.SkillCategroy.Buff)
                    {
                        if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
                        {
                            if (element.targetCharacters[0].characterCategory == Base_Character.CharacterCategory.Player)
                            {
                                GameData.Instance.playerBuffController.RefreshBuffIcon((Skill.SkillType)element.skilldata.skillType);
                            }
                            else
                            {
                                foreach (Base_Character c in element.targetCharacters)
                                {
                                    c.gameObject.GetComponent<Enemy_Character>().enemyBar.GetComponent<EnemyBar>().buffController.RefreshBuffIcon((Skill.SkillType)element.skilldata.skillType);
                                }
                            }
                            skill.publicSkillActive(element.targetType, element.targetCharacters, element.character, element.skilldata);
                        }
                    }
                    else
                    {
                        // Non-buff elements act only in their caster's own turn: player casters in
                        // PlayerTurn, all others in EnemyTurn. The damage is drawn afterwards.
                        if (element.character.characterCategory == Base_Character.CharacterCategory.Player)
                        {
                            if(GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
                            {
                                skill.publicSkillActive(element.targetType, element.targetCharacters, element.character, element.skilldata);                            
                                DrawDamage(element.targetCharacters);
                            }
                        }
                        else
                        {
                            if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                            {
                                skill.publicSkillActive(element.targetType, element.targetCharacters, element.character, element.skilldata);
                                DrawDamage(element.targetCharacters);
                            }
                        }
                    }
                }
                // Returns true for any non-empty list, even if no element acted in this turn
                // state, so ApplyTurnElementList still shifts it. An empty list returns false and
                // stays in its slot.
                return true;
            }
            return false;
        }

        public void DrawDamage(List<Base_Character> characters)
        {
            foreach (Base_Character c in characters)
            {
                if (c != null)
                {
                    // The number shown is the HP lost since oldHP was recorded: oldHP 100 and
                    // CurrentHP 70 show 30, placed at the position of the character's parent. Null
                    // entries are skipped.
                    GameData.Instance.damageviewer.Create(c.oldHP - c.CurrentHP, c.gameObject.transform.parent.position, Character_Controller.UseAttackType.Skill);
                    GameData.Instance.HPEffector.ApplyHPEffect(c);
                }
            }
        }

        public void ApplyTurnElementList()
        {
            if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
            {
                GameData.Instance.playerBuffController.RemoveAllBuffIcon();
                foreach (GameObject enemy in GameData.Instance.enemyData)
                {
                    enemy.GetComponent<Enemy_Character>().enemyBar.GetComponent<EnemyBar>().buffController.RemoveAllBuffIcon();
                }
            }

            // An element added with turncount 3 sits in slot 2. The first call applies it and
            // moves it to slot 1, the second moves it to slot 0, and the third applies it and
            // clears the slot, so it acts three times. Slot i - 1 was already processed earlier in
            // the same pass, so each list moves down exactly one slot per call.
            for (int i = 0; i < turnElements.Length; i++)
            {
                if (turnElements[i] != null && i > 0)
                {
                    if (ApplyElement(turnElements[i]))
                    {
                        turnElements[i - 1] = turnElements[i];
                        turnElements[i]     = null;
                    }
                }
                else if (turnElements[i] != null && i == 0)
                {
                    ApplyElement(turnElements[i]);
                    turnElements[i] = null;
                }
            }
        }

        /// <summary>
        /// turncount must be 1 to 15, since it indexes slot turncount - 1 of the 15-slot array. A
        /// second element for the same turn is appended to the existing list.
        /// </summary>
        public void AddElement(int turncount, TurnElement element)
        {
            if (turnElements[turncount - 1] == null)
            {
                List<TurnElement> temp = new List<TurnElement>();
                temp.Add(element);
                turnElements[turncount - 1] = temp;
            }
            else
            {
                turnElements[turncount - 1].Add(element);
            }

            // As in ApplyElement, the first target's category picks either the player's icon bar
            // or one icon per enemy target.
            if(element.targetCharacters[0].characterCategory == Base_Character.CharacterCategory.Player)
            {
                GameData.Instance.playerBuffController.AddBuffIcon((Skill.SkillType)element.skilldata.skillType);
            }
            else
            {
                foreach (Base_Character c in element.targetCharacters)
                {
                    c.gameObject.GetComponent<Enemy_Character>().enemyBar.GetComponent<EnemyBar>().buffController.AddBuffIcon((Skill.SkillType)element.skilldata.skillType);
                }
            }

        }
    }

    public class TurnElement
    {
        public Target.TargetType targetType;
        public List<Base_Character> targetCharacters;        
        public SkillParameter character;
        public SkillData skilldata;

        public TurnElement(Target.TargetType targettype, List<Base_Character> target,SkillParameter baseCharacter, SkillData skilldata)
        {
            this.targetType = targettype;
            this.targetCharacters = target;
            this.character = baseCharacter;
            this.skilldata = skilldata;
        }

    }
}
