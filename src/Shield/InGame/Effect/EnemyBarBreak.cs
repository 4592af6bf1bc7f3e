/*
 * Plays the break effect on an enemy's status bar. StartAniamtion saves the bar's colours and the
 * turn counter's position, recolours the frames and enlarges the counter. It then spawns a break
 * effect and a "break" skill text on the enemy and plays the break sound. ChangeSpriteColor is
 * handed to the base SpriteAnimation as its delegate and tints the break fill by the current
 * index. OnDisable writes the saved look back.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class EnemyBarBreak : SpriteAnimation {

		public Enemy_Character enemyCharacter;
		
		[SerializeField] private SpriteRenderer breakFore;
		[SerializeField] private SpriteRenderer barFrame;
		[SerializeField] private SpriteRenderer skillGaugeFrame;
		[SerializeField] private SpriteRenderer typeFrame;
		[SerializeField] private SpriteRenderer gaugeDeco;
		[SerializeField] private SpriteRenderer attackTurnAto;
		[SerializeField] private SpriteRenderer attackTurnCount;

		private Vector3 originalAttackTurnPosition;

		private Color originalFrame;
		private Color originalBreakFore;
		private Color originalAttackTurn;
		private Color breakBar;
		
		void Awake(){
			// Assigned in Awake so the delegate is in place before any animation starts.
			this.DelegateMethod = ChangeSpriteColor;
		}
		
		public void StartAniamtion()
		{
			this.StoreColor();
			
			Vector3 jumpingTweak = Vector3.zero;
			
			// With an enemy set, the spawned effect and text are raised 21 units above their
			// prefab positions.
			if(enemyCharacter != null)
				jumpingTweak = Vector3.up;
			
			// Added under the enemy with NGUITools.AddChild, so they move with it.
			NGUITools.AddChild(this.enemyCharacter.gameObject, ObjectLoader.Load("effect/break/NewBreak") as GameObject).transform.localPosition += jumpingTweak * 21.0f;
			
			// Loads the break clip into SE channel 0, then plays that channel.
			SoundManager.Instance.Change(GameData.Instance.soundManager.breakEffectClip, EnumSet.SoundType.SE, 0);
			SoundManager.Instance.Play(EnumSet.SoundType.SE, 0);

			GameObject text = NGUITools.AddChild(this.enemyCharacter.gameObject, ObjectLoader.Load("Prefabs/UI/CommonSkillText") as GameObject);
			text.transform.localPosition += jumpingTweak * 21.0f;

			Skill.CommonSkillText textObject = text.GetComponent<Skill.CommonSkillText>();

			textObject.Init("break");
		}
		
		/// <summary>
		/// Undoes StoreColor whenever the object is switched off.
		/// </summary>
		void OnDisable(){
			this.RestoreColor();
		}
		
		public void ChangeSpriteColor(){
			// Indexes 0 to 2 give cyan-toned or white tints; any other index leaves the colour
			// unchanged.
			switch(this.index)
			{
			case 0:
				this.breakFore.color = new Color(35.0f / 255.0f, 252.0f / 255.0f, 255.0f / 255.0f);
				break;
			case 1:
				this.breakFore.color = Color.white;
				break;
			case 2:
				this.breakFore.color = new Color(167.0f / 255.0f, 254.0f / 255.0f, 255.0f / 255.0f);
				break;
			}

		}
		
		/// <summary>
		/// Records the originals that RestoreColor writes back. On restore, the skill gauge frame,
		/// type frame and deco share the bar frame's saved colour.
		/// </summary>
		private void StoreColor(){
			this.originalBreakFore = this.breakFore.color;
			this.originalFrame = this.barFrame.color;
			this.originalAttackTurn = this.attackTurnAto.color;
			// Saved before the 1.5 unit shift below, so that a restore returns the counter to this
			// position.
			this.originalAttackTurnPosition = this.attackTurnAto.transform.parent.transform.localPosition;
			
			this.barFrame.color = new Color(32.0f / 255.0f, 213.0f / 255.0f, 255.0f / 255.0f);
			this.skillGaugeFrame.color = new Color(32.0f / 255.0f, 213.0f / 255.0f, 255.0f / 255.0f);
			this.typeFrame.color = new Color(32.0f / 255.0f, 213.0f / 255.0f, 255.0f / 255.0f);
			this.gaugeDeco.color = new Color(32.0f / 255.0f, 213.0f / 255.0f, 255.0f / 255.0f);
			
			this.attackTurnAto.color = new Color(92.0f / 255.0f, 255.0f / 255.0f, 248.0f / 255.0f);
			this.attackTurnCount.color = new Color(92.0f / 255.0f, 255.0f / 255.0f, 248.0f / 255.0f);
			
			// During the break, the turn counter's parent is doubled in scale and shifted 1.5
			// units to the right.
			this.attackTurnAto.transform.parent.transform.localScale = Vector3.one * 2.0f;
			this.attackTurnAto.transform.parent.transform.localPosition = this.originalAttackTurnPosition + new Vector3(1.5f, 0.0f, 0.0f);
		}
		
		private void RestoreColor(){
			this.breakFore.color = this.originalBreakFore;
			this.barFrame.color = this.originalFrame;
			this.skillGaugeFrame.color = this.originalFrame;
			this.typeFrame.color = this.originalFrame;
			this.gaugeDeco.color = this.originalFrame;
			
			this.attackTurnAto.color = this.originalAttackTurn;
			this.attackTurnCount.color = this.originalAttackTurn;
			
			// Scale is reset to a fixed 1.5 rather than to a saved value.
			this.attackTurnAto.transform.parent.transform.localScale = Vector3.one * 1.5f;
			this.attackTurnAto.transform.parent.transform.localPosition = this.originalAttackTurnPosition;
		}
	}
}
