/*
 * Shows a strength or weakness indicator that compares the configured player property with an
 * enemy property. SetData looks up the matchup, shows or hides the text image and arrow, chooses
 * their sprites and sets the direction of the arrow tween. Awake hides both, so nothing appears
 * until the first SetData.
 */
using System;
using UnityEngine;
public class WeaknessViewer : MonoBehaviour
{
	private enum State
	{
		None,
		Strength,
		Weakness
	}

	public GameObject textImage;

	public GameObject arrow;

	public Base_Character.CharacterProperties playerProperty;

	public Base_Character.CharacterProperties enemyProperty;

	private EventListener eventListener;

	private void Awake()
	{
		this.eventListener = UnityEngine.Object.FindObjectOfType<EventListener>();
		this.Disable();
	}

	public void EnableState()
	{
		this.textImage.SetActive(true);
		this.arrow.SetActive(true);
	}

	public void Disable()
	{
		this.textImage.SetActive(false);
		this.arrow.SetActive(false);
	}

	public void SetData(Base_Character.CharacterProperties enemyProperty)
	{
		this.enemyProperty = enemyProperty;
		// The parameter shadows the field, so both the stored value and the lookup use the new
		// enemy property.
		WeaknessViewer.State weaknessState = this.GetWeaknessState(this.playerProperty, enemyProperty);
		switch (weaknessState)
		{
		case WeaknessViewer.State.Strength:
			this.EnableState();
			this.textImage.GetComponent<UISprite>().spriteName = "strength";
			this.arrow.GetComponent<UISprite>().spriteName = "strength2";
			// Strength tweens the arrow up from 0 to 12, and Weakness reverses it from 12 down to
			// 0; only y is changed.
			this.arrow.GetComponent<TweenPosition>().from.y = 0f;
			this.arrow.GetComponent<TweenPosition>().to.y = 12f;
			break;
		case WeaknessViewer.State.Weakness:
			this.EnableState();
			this.textImage.GetComponent<UISprite>().spriteName = "weak";
			this.arrow.GetComponent<UISprite>().spriteName = "weak2";
			this.arrow.GetComponent<TweenPosition>().from.y = 12f;
			this.arrow.GetComponent<TweenPosition>().to.y = 0f;
			break;
		// Hides both objects when there is no matchup, for example when the properties are the
		// same.
		default:
			this.Disable();
			break;
		}
	}

	private WeaknessViewer.State GetWeaknessState(Base_Character.CharacterProperties player, Base_Character.CharacterProperties enemy)
	{
		// Red, Blue and Green form a cycle: Red beats Green, Green beats Blue, Blue beats Red.
		// Yellow and Violet are each strong against the other.
		switch (player)
		{
		case Base_Character.CharacterProperties.Red:
			if (enemy == Base_Character.CharacterProperties.Blue)
			{
				return WeaknessViewer.State.Weakness;
			}
			if (enemy == Base_Character.CharacterProperties.Green)
			{
				return WeaknessViewer.State.Strength;
			}
			break;
		case Base_Character.CharacterProperties.Blue:
			if (enemy == Base_Character.CharacterProperties.Green)
			{
				return WeaknessViewer.State.Weakness;
			}
			if (enemy == Base_Character.CharacterProperties.Red)
			{
				return WeaknessViewer.State.Strength;
			}
			break;
		case Base_Character.CharacterProperties.Green:
			if (enemy == Base_Character.CharacterProperties.Blue)
			{
				return WeaknessViewer.State.Strength;
			}
			if (enemy == Base_Character.CharacterProperties.Red)
			{
				return WeaknessViewer.State.Weakness;
			}
			break;
		case Base_Character.CharacterProperties.Yellow:
			if (enemy == Base_Character.CharacterProperties.Violet)
			{
				return WeaknessViewer.State.Strength;
			}
			break;
		case Base_Character.CharacterProperties.Violet:
			if (enemy == Base_Character.CharacterProperties.Yellow)
			{
				return WeaknessViewer.State.Strength;
			}
			break;
		}
		// Any pair not matched above, such as White on either side, gives None.
		return WeaknessViewer.State.None;
	}
}
