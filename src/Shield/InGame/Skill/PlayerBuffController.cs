/*
 * Shows the player's buff icons. PlayerBuffController keeps one icon per SkillType in a row 60
 * units apart and registers itself in GameData on Awake, and PlayerBuffIcon sets each icon's atlas
 * sprite by type.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield.InGame.Skill;
using SkillType = Shield.InGame.Skill.Skill.SkillType;

namespace Shield.InGame.Skill{
	public class PlayerBuffController : MonoBehaviour,IBuffIconControl {

		public GameObject buffTemplate;

		public List<GameObject> buffObjectList = new List<GameObject>();

		private void Awake() {
            GameData.Instance.playerBuffController = this;
		}

		/// <summary>
		/// Unlike a plain refresh, this also adds the occurrence effect prefab as a child of the
		/// new icon.
		/// </summary>
		public void AddBuffIcon(SkillType newBuff){
			GameObject buffObject = RefreshBuffIcon(newBuff);
			NGUITools.AddChild(buffObject,ObjectLoader.Load("Prefabs/UI/BuffOccuringEffect") as GameObject);
		}
		
		public GameObject RefreshBuffIcon(SkillType newBuff){
			RemoveBuffIcon(newBuff);
			
			// buffTemplate must carry PlayerBuffIcon and UISprite, since Init reads both.
			GameObject newBuffObject = NGUITools.AddChild(this.gameObject,buffTemplate);
			newBuffObject.name = "PlayerBuff";
			newBuffObject.GetComponent<PlayerBuffIcon>().Init(newBuff);

			buffObjectList.Add(newBuffObject);

			// The new icon goes at the end of the row, so with one icon already present it sits at
			// x = 60.
			newBuffObject.transform.localPosition = new Vector3((buffObjectList.Count - 1) * 60,0,0);

			return newBuffObject;
		}
		
		public void RemoveBuffIcon(SkillType removedBuff){

			// Removes the first icon of that type, and the remaining icons shift left to fill the
			// gap.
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
				buffObjectList[i].transform.localPosition = new Vector3(i * 60,0,0);
			}
		}

	}


	public class PlayerBuffIcon : BuffIcon{

		public override void Init(SkillType buffType){

			this.buffType = buffType;

			UISprite sprite = GetComponent<UISprite>();

			// Types not listed keep the template's sprite name.
			switch (buffType) {
			case SkillType.AGoonAttackPowerIncrease:
				sprite.spriteName = "attackdamage_up";
			    break;
			case SkillType.OppositeAttackPowerDecrease:
				sprite.spriteName = "attackdamage_down";
				break;
			case SkillType.OppositeBreakDamagedIncrease:
				sprite.spriteName = "breakattackdamage_up";
				break;
			case SkillType.AGoonBreakDamagedDecrease:
				sprite.spriteName = "breakattackdamage_down";
				break;
			case SkillType.AGoonDamagedDecrease:
				sprite.spriteName = "defence_up";
				break;
			}
		}

	}
}
