/*
 * Shows buff icons above an enemy. EnemyBuffController keeps one icon per SkillType in a row 0.58
 * units apart, and EnemyBuffIcon picks each icon's sprite from the controller's buffSprites.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield.InGame.Skill;
using SkillType = Shield.InGame.Skill.Skill.SkillType;

namespace Shield.InGame.Skill{
	public class EnemyBuffController : MonoBehaviour,IBuffIconControl {

		public Sprite[] buffSprites;

		public List<GameObject> buffObjectList = new List<GameObject>();
	
		public void AddBuffIcon(SkillType newBuff){
			GameObject buffObject = RefreshBuffIcon(newBuff);
		}
		
		/// <summary>
		/// Removes any icon of this type, then appends a new one at the end of the row; with two
		/// icons already present, the new one sits at x = 1.16. buffSprites is assigned before Init
		/// because Init reads it.
		/// </summary>
		public GameObject RefreshBuffIcon(SkillType newBuff){

			RemoveBuffIcon(newBuff);

			GameObject newBuffObject = NGUITools.AddChild(this.gameObject,false);
			newBuffObject.name = "EnemyBuff";
			newBuffObject.AddComponent<EnemyBuffIcon>();
			newBuffObject.GetComponent<EnemyBuffIcon>().buffSprites = this.buffSprites;
			newBuffObject.GetComponent<EnemyBuffIcon>().Init(newBuff);

			buffObjectList.Add(newBuffObject);

			newBuffObject.transform.localPosition = new Vector3((buffObjectList.Count - 1) * 0.58f,0,0);

			return newBuffObject;
		}
		
		public void RemoveBuffIcon(SkillType removedBuff){
			
			// Only the first icon with a matching buffType is removed, and the remaining icons
			// shift left to close the gap.
			if(buffObjectList.Count > 0 && buffObjectList.Exists(buffElement => buffElement.GetComponent<BuffIcon>().buffType == removedBuff)){
				int removedBuffIconIndex = buffObjectList.FindIndex(buffElement => buffElement.GetComponent<BuffIcon>().buffType == removedBuff);
				
				Destroy(buffObjectList[removedBuffIconIndex]);
				
				buffObjectList.RemoveAt(removedBuffIconIndex);

				ArrangeBuffIcon();
			}
			
		}
		
		public void RemoveAllBuffIcon(){
			
			foreach(GameObject buffObject in buffObjectList){
				Destroy(buffObject);
			}
			
			buffObjectList.Clear();

			ArrangeBuffIcon();
		}

		public void ArrangeBuffIcon(){
			for (int i = 0 ; i < buffObjectList.Count; i++){
				buffObjectList[i].transform.localPosition = new Vector3(i * 0.58f,0,0);
			}
		}
	}


	public class EnemyBuffIcon : BuffIcon{

		public Sprite[] buffSprites;

		public override void Init(SkillType buffType){

			this.buffType = buffType;

			SpriteRenderer sr = this.gameObject.AddComponent<SpriteRenderer>();

			// Only four types get a sprite, at indexes 0 to 3, so buffSprites needs at least four
			// entries; any other type leaves the renderer without a sprite.
			switch (buffType) {
			case SkillType.AGoonAttackPowerIncrease:
				sr.sprite = buffSprites[0];
			    break;
			case SkillType.OppositeAttackPowerDecrease:
				sr.sprite = buffSprites[1];
				break;
			case SkillType.OppositeBreakDamagedIncrease:
				sr.sprite = buffSprites[2];
				break;
			case SkillType.AGoonBreakDamagedDecrease:
				sr.sprite = buffSprites[3];
				break;
			}
		}

	}
}
