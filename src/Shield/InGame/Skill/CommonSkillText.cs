/*
 * Floats a skill or break text sprite from startPosition to endPosition, fading it in over the
 * first 35% of the path and out over the rest, then destroys its object. Init picks the sprite and
 * the path once, and Update moves the text each frame.
 */
using UnityEngine;
using Shield.InGame.Skill;
using SkillType = Shield.InGame.Skill.Skill.SkillType;

namespace Shield.InGame.Skill{
public class CommonSkillText : MonoBehaviour {

	public Sprite[] textSprite;

	public SpriteRenderer text;

	public GameObject movingObject;

	public Vector3 startPosition;

	public Vector3 endPosition;

	/// <summary>
	/// Set by the first Init; any later Init call is ignored.
	/// </summary>
	bool isRunning;

	Vector3 directionVector;

	float totalDistance;

	float stopDuration = 0.03f;

	public float slowFactor = 1.5f;
	

	public void Init(SkillType skillType)
	{
		if(isRunning == false){
			switch (skillType) {
			case SkillType.AGoonAttackPowerIncrease:
				text.sprite = textSprite[1];
			    break;
			case SkillType.OppositeAttackPowerDecrease:
				text.sprite = textSprite[2];
				break;
			case SkillType.OppositeBreakDamagedIncrease:
				text.sprite = textSprite[3];
				break;
			case SkillType.AGoonDamagedDecrease:
				text.sprite = textSprite[4];
				break;
			case SkillType.OppositeDamagedIncrease:
				text.sprite = textSprite[5];
				break;
			}
			
			startPosition = new Vector3 (-2.9f, 27.7f, -50);
			endPosition = new Vector3 (-2.9f, 32.7f, -45);
			// Alpha is zeroed so the text starts invisible.
			text.color *= new Color(1,1,1,0);
			
			SetMovingValues();
			
			isRunning = true;
		}
	}

	public void Init(string command)
	{
		if(isRunning == false){
			if(command == "break"){
				text.sprite = textSprite[0];
			}
			
			startPosition = new Vector3 (-1, 3f, -50);
			endPosition = new Vector3 (-1f, 12f, -45);
			text.color *= new Color(1,1,1,0);

			// A smaller slowFactor moves faster: the whole path takes about slowFactor seconds
			// plus the pause, so 0.7 seconds here against 1.5 by default.
			slowFactor = 0.7f;
			
			SetMovingValues();
			
			isRunning = true;
		}
	}
	
	void SetMovingValues() {
		movingObject.transform.localPosition = startPosition;
		directionVector = endPosition - startPosition;
		totalDistance = Vector3.Distance(endPosition, startPosition);
	}

	void Update () {
		
		if(isRunning == true){
			Move();
		}
	}

	/// <summary>
	/// Fraction of the path covered, from 0 at the start to 1 at the end; once past endPosition's y
	/// it returns 1. Halfway from y 27.7 to 32.7 gives 0.5.
	/// </summary>
	float CurrentMovingScala {
		get{
			if(endPosition.y < movingObject.transform.localPosition.y){
				return 1f;
			}

			return (totalDistance - Vector3.Distance(endPosition,movingObject.transform.localPosition)) / totalDistance;
		}
	}

	void Move() {
		if(0 <= CurrentMovingScala && CurrentMovingScala < 0.35f){
			movingObject.transform.localPosition += this.directionVector * (UnityEngine.Time.deltaTime / slowFactor);
			text.color = new Color(1, 1, 1, (CurrentMovingScala / 0.35f));
		}else if(CurrentMovingScala >= 0.35f && CurrentMovingScala <= 0.98f){

			// A single 0.03-second pause happens when the fade-out phase begins.
			if(stopDuration > 0){
				stopDuration -= UnityEngine.Time.deltaTime;
				return;
			}

			movingObject.transform.localPosition += this.directionVector * (UnityEngine.Time.deltaTime / slowFactor);
			// Alpha falls from 1 at 35% to about 0.03 at 98%; past that point the object snaps to
			// the end and is destroyed.
			text.color = new Color(1, 1, 1, (1 - CurrentMovingScala) / 0.65f);
		}else{
			movingObject.transform.localPosition = endPosition;
			text.color = new Color(1, 1, 1, 0);
			Destroy(this.gameObject);
		}
    }

}

}
