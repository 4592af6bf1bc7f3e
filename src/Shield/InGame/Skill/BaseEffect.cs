/*
 * Abstract base for skill effect classes; it supplies TartgetChangeToUnitedCharacter, which the HP
 * effects call to redirect player-side targets.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield;

namespace Shield.InGame.Skill{
	public  abstract class BaseEffect{

		protected BaseEffect (){
			
		}

		private void HPIncrease(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){

		}
		
		private void HPDecrease(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){

		}
		
		private void AttackDamage(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
		}
		
		private void BreakAttackDamage(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
		}

		private void HitDamage(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
		}

		private void ContinuesSkill(List<Base_Character> targetCharacter,SkillData skillData,DamageObject applyValue){
			
		}

		/// <summary>
		/// Works in place on the caller's list: afterwards the list holds exactly
		/// GameData.Instance.unitedCharacter, whatever it held before.
		/// </summary>
		public void TartgetChangeToUnitedCharacter(List<Base_Character> targetCharacter){
			targetCharacter.Clear();

			targetCharacter.Add(GameData.Instance.unitedCharacter);
		}

	}

}
