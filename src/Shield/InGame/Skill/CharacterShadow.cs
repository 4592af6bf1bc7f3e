/*
 * Hides every character not involved in a skill by moving its whole object hierarchy onto one
 * render layer, then puts players and enemies back on their own layers. GetCharacterList reads the
 * owner's skill record and target rule to build the set of objects that stay visible.
 * CharacterShadowTurnOff takes that set and moves everything else. CharacterShodowTurnOn undoes
 * the change. All three work on the player and enemy lists in GameData and on the layer fields set
 * in the constructor.
 */
namespace Shield.InGame.Skill
{
	using Shield;
	using Shield.InGame.Character;
	using System;
	using System.Collections.Generic;
	using UniLinq;
	using UnityEngine;
	public class CharacterShadow
	{
		private readonly int noUseRenderLayer;
		private readonly int usePlayerRenderLayer;
		private readonly int useEnemyRenderLayer;

		private List<Base_Character> targetCharacters;

		private Base_Character.CharacterCategory ownerType;

		private Skill.SkillCategroy skillCategroy;

		private Skill.SkillType skillType;

		private Target.TargetType targetType;

		public CharacterShadow()
		{
			noUseRenderLayer = 0xF;
			useEnemyRenderLayer = 0xA;
		}

		public GameObject[] GetCharacterList(GameObject OwnerObject, GameObject TargetObject = null)
		{
			List<GameObject> list = new List<GameObject>();
			string empty = string.Empty;
			// Uses the main skill when the controller's attack type is Skill, and the break skill
			// for any other attack type. The chosen number is the key for the SkillData lookup
			// that supplies category, type and target rule.
			empty = ((OwnerObject.GetComponent<Character_Controller>().useAttackTypes != Character_Controller.UseAttackType.Skill) ? OwnerObject.GetComponent<Base_Character>().breakSkillNo : OwnerObject.GetComponent<Base_Character>().mainSkillNo);
			SkillData dataByKey = TableManager.Instance.GetDataByKey<SkillData>(empty);
			this.skillCategroy = (Skill.SkillCategroy)dataByKey.skillCategory;
			this.skillType = (Skill.SkillType)dataByKey.skillType;
			SkillParameter obj = new SkillParameter(OwnerObject.GetComponent<Base_Character>());
			ownerType = Target.DetermineOwnerType(OwnerObject);
			this.targetType = (Target.TargetType)dataByKey.targetType;
			targetCharacters = Target.DetermineTarget(ownerType, targetType, OwnerObject, TargetObject);
			// When an enemy owns the skill, every player object is kept visible too. A player that
			// is also a target then appears twice in the result, which the Contains check in the
			// turn-off step tolerates.
			if (OwnerObject.GetComponent<Enemy_Character>() != null)
			{
				foreach (GameObject item2 in GameData.Instance.player)
				{
					list.Add(item2);
				}
			}
			list.Add(OwnerObject);
			using (List<Base_Character>.Enumerator enumerator = targetCharacters.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Base_Character current = enumerator.Current;
					list.Add(current.gameObject);
				}
				return list.ToArray();
			}
		}

		public void CharacterShadowTurnOff(GameObject[] UseTargetList)
		{
			IEnumerable<GameObject> concat = GameData.Instance.player.Concat(GameData.Instance.enemyData);
			foreach (GameObject item in concat)
			{
				// Null entries are skipped. Any player or enemy not in the keep list goes to the
				// hidden layer.
				if (!(item == null) && !UseTargetList.Contains(item))
				{
					allChildLayerChanger(item.transform, noUseRenderLayer);
				}
			}
		}

		/// <summary>
		/// Depth-first recursion: it sets the layer on the given transform, then on each child and
		/// their children, so the whole hierarchy ends on one layer.
		/// </summary>
		public void allChildLayerChanger(Transform showObject, int applyLayerValue)
		{
			showObject.gameObject.layer = applyLayerValue;
			foreach (Transform item in showObject)
			{
				if (item != null)
				{
					allChildLayerChanger(item, applyLayerValue);
				}
			}
		}

		public void CharacterShodowTurnOn()
		{
			// Puts players and enemies back on their separate layers. It resets every non-null
			// object whether or not it was hidden, so it is meant to follow
			// CharacterShadowTurnOff.
			foreach (GameObject item in GameData.Instance.player)
			{
				if (item != null)
				{
					allChildLayerChanger(item.transform, usePlayerRenderLayer);
				}
			}
			foreach (GameObject item2 in GameData.Instance.enemyData)
			{
				if (item2 != null)
				{
					allChildLayerChanger(item2.transform, useEnemyRenderLayer);
				}
			}
		}
	}
}
