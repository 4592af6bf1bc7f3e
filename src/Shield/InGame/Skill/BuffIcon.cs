/*
 * Base icon component that stores its buff type; Init does nothing here.
 */
using UnityEngine;
using Shield.InGame.Skill;
using SkillType = Shield.InGame.Skill.Skill.SkillType;

namespace Shield.InGame.Skill{
	public class BuffIcon : MonoBehaviour {

		public SkillType buffType;

		public virtual void Init(SkillType buffType){

		}

	}
}
