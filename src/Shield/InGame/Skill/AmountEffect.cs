/*
 * Applies skill effects to a list of targets. HPIncrease and HPDecrease change HP directly, while
 * AttackDamage, BreakAttackDamage and HitDamage only add to per-character modifiers. HPDecrease
 * reads skillHitDamage and breakSkillAttackDamage, so the modifier methods must run earlier for
 * their values to affect the damage it deals.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shield.InGame.Skill{
	public class AmountEffect : BaseEffect{

		public AmountEffect (){
		}

		public void HPIncrease(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){

			// When the first target is a player, the list passed in is emptied and replaced by the
			// united character only; an empty list throws here.
			if(targetCharacter[0].characterCategory == Base_Character.CharacterCategory.Player){
				TartgetChangeToUnitedCharacter(targetCharacter);
			}
			
			foreach(Base_Character character in targetCharacter){
				if(character == null)continue;

				// The cast drops any fraction, and HP above maxHp is then clamped, so 90 + 30 with
				// maxHp 100 gives 100.
				character.CurrentHP += (int)applyValue.attackDamage;
				
				if(character.CurrentHP > character.maxHp){
					character.CurrentHP = character.maxHp;
				}
			}
		}
		
		public void HPDecrease(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){

			// Same swap to the united character as in HPIncrease.
			if(targetCharacter[0].characterCategory == Base_Character.CharacterCategory.Player){
				TartgetChangeToUnitedCharacter(targetCharacter);
			}
			
			foreach(Base_Character character in targetCharacter){
				if(character == null)continue;

				DamageObject applyValueCopy = applyValue;

				if(character.skillHitDamage != 0){
					// A nonzero skillHitDamage scales the damage by (1 + skillHitDamage), so 100
					// damage with 0.2 becomes 120. HP is not clamped at zero here.
					applyValueCopy.attackDamage = applyValue.attackDamage + applyValue.attackDamage * character.skillHitDamage;
				}

				character.CurrentHP -= (int)applyValueCopy.attackDamage;

				if(character.characterCategory == Base_Character.CharacterCategory.Enemy){
					
					if(character.breakSkillAttackDamage != 0){
						// Enemies also take break damage, scaled the same way by
						// breakSkillAttackDamage: 50 with 0.5 becomes 75, which is added to
						// CurrentBreakValue.
						applyValueCopy.breakDamage = applyValue.breakDamage + applyValue.breakDamage * character.breakSkillAttackDamage;
					}

					character.CurrentBreakValue += (int)applyValueCopy.breakDamage;
				}

			}

		}
		
		public void AttackDamage(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
			foreach(Base_Character character in targetCharacter){
				
				if(character == null)continue;
				
				character.skillAttackDamage += applyValue.attackDamage;
				
			}
		}
		
		public void BreakAttackDamage(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
			foreach(Base_Character character in targetCharacter){
				if(character == null)continue;
				
				character.breakSkillAttackDamage += applyValue.breakDamage;
				
			}
		}

		public void HitDamage(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
			foreach(Base_Character character in targetCharacter){
				if(character == null)continue;
				
				// Raises both modifiers that HPDecrease reads, using this effect's attack and
				// break damage values.
				character.skillHitDamage += applyValue.attackDamage;
				character.breakSkillAttackDamage += applyValue.breakDamage;
				
			}

		}

	}

}
