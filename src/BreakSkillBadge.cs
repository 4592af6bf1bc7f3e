/*
 * Shows a badge that switches from an off sprite to an animated on sprite. Awake registers the
 * badge in GameData. TurnOnBadge starts the position and rotation tweens. ArriveOnBadge stops the
 * rotation, starts the scale tween and hides the off sprite. TurnOffBadge rewinds all three tweens
 * and hides the on sprite.
 */
using UnityEngine;
using System.Diagnostics;

public class BreakSkillBadge : MonoBehaviour {
	public GameObject spriteOff;
	public GameObject spriteOn;

	public bool isActive;

	void Awake()
	{
		GameData.Instance.breakSkillBadge = this;
	}

	[Conditional("UNITY_EDITOR")]
	void Update () {
		if(Input.GetKeyDown(KeyCode.Keypad1))
		{
			TurnOffBadge();
		}

		if(Input.GetKeyDown(KeyCode.Keypad2))
		{
			TurnOnBadge();
		}
	}

	public void TurnOnBadge()
	{
		// This guard keeps a badge that is already on from restarting its tweens.
		if(!isActive)
		{
			isActive = true;

			spriteOn.SetActive(true);
			spriteOn.GetComponent<TweenPosition>().enabled = true;
			spriteOn.GetComponent<TweenRotation>().enabled = true;
		}
	}

	public void ArriveOnBadge()
	{
		spriteOn.GetComponent<TweenRotation>().enabled = false;
		spriteOn.transform.localRotation = Quaternion.identity;

		spriteOn.GetComponent<TweenScale>().enabled = true;
		spriteOff.SetActive(false);
	}

	public void TurnOffBadge()
	{
		isActive = false;

		spriteOff.SetActive(true);

		spriteOn.GetComponent<TweenPosition>().ResetToBeginning();
		spriteOn.GetComponent<TweenRotation>().ResetToBeginning();
		spriteOn.GetComponent<TweenScale>().ResetToBeginning();

		spriteOn.SetActive(false);
		// Puts the on sprite back at x = -245 after the tweens are rewound.
		spriteOn.transform.localPosition = new Vector3(-245, 0, 0);
	}
}
