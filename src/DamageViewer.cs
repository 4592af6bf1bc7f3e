/*
 * Spawns floating damage numbers from DamagePrefab. Create ignores zero and starts from a scale of
 * 2.5. For a player's normal attack it asks DetermineIncomparability for the colour matchup, then
 * enlarges or shrinks the number and may flag a weak point. Settings are written onto the prefab's
 * own Damage component before Instantiate, so each copy starts with them. Negative numbers get
 * green text and a slower animator on the spawned copy only. DetermineColor maps an attacker's
 * colour property to a tint.
 */
using Shield.InGame.Character;
using UnityEngine;

public class DamageViewer : MonoBehaviour
{
	public enum DamageRelation
	{
		DisAdvantage,
		Normal,
		Advantage
	}

	public GameObject DamagePrefab;

	public Vector3 Range;

	/// <summary>
	/// This is the prefab's Damage component, not a spawned one, so whatever Create writes here is
	/// what every later Instantiate copies.
	/// </summary>
	private Damage tempDam;

	private float gravity;

	private void Awake()
	{
		tempDam = DamagePrefab.GetComponent<Damage>();
	}

	public void Create(int num, Vector3 position, Character_Controller.UseAttackType useAttackType, Base_Character attacker = null, Base_Character defender = null, bool isCritical = false)
	{
		if (num == 0)
		{
			return;
		}
		float scale = 2.5f;
		// The colour and weak-point flag are reset on every call because the prefab keeps whatever
		// the previous call left on it.
		tempDam.stringColor = Color.white;
		tempDam.isWeakPoint = false;
		// Only Normal attacks by a Player attacker are compared, and in that case defender is
		// dereferenced, so it must be non-null whenever the attacker is a player.
		if (useAttackType == Character_Controller.UseAttackType.Normal && attacker != null && attacker.characterCategory == Base_Character.CharacterCategory.Player)
		{
			DamageRelation damageRelation = DetermineIncomparability(attacker.characterProperties, defender.characterProperties);
			if (damageRelation == DamageRelation.Advantage)
			{
				// Advantage gives 2.5 × 1.2 = 3.0, and DisAdvantage below gives 2.5 × 0.7 = 1.75.
				scale *= 1.2f;
				tempDam.isWeakPoint = true;
			}
			else if (damageRelation == DamageRelation.DisAdvantage)
			{
				scale *= 0.7f;
			}
		}
		tempDam.number = num;
		tempDam.scaleFactor = scale;
		tempDam.isCritical = isCritical;
		// The copy appears 15 units above the given position.
		GameObject gameObject = Object.Instantiate(DamagePrefab, position + new Vector3(0f, 15f, 0f), Quaternion.identity) as GameObject;
		gameObject.transform.localScale = new Vector3(scale, scale, 1f);
		// A negative number gets green text and an animator at 0.3 speed, set on the spawned
		// instance rather than the prefab.
		if (num < 0)
		{
			gameObject.GetComponent<Damage>().stringColor = Color.green;
			gameObject.GetComponentInChildren<Animator>().speed = 0.3f;
		}
	}

	/// <summary>
	/// Red beats Green, Green beats Blue and Blue beats Red, and the reverse pairs give
	/// DisAdvantage. Yellow and Violet each beat the other. Every other pair, including a colour
	/// against itself, is Normal.
	/// </summary>
	public DamageRelation DetermineIncomparability(Base_Character.CharacterProperties attackerProperty, Base_Character.CharacterProperties defenderProperty)
	{
		DamageRelation result = DamageRelation.Normal;
		if (attackerProperty == Base_Character.CharacterProperties.Red)
		{
			if (defenderProperty == Base_Character.CharacterProperties.Blue)
			{
				result = DamageRelation.DisAdvantage;
			}
			else if (defenderProperty == Base_Character.CharacterProperties.Green)
			{
				result = DamageRelation.Advantage;
			}
		}
		else if (attackerProperty == Base_Character.CharacterProperties.Blue)
		{
			if (defenderProperty == Base_Character.CharacterProperties.Green)
			{
				result = DamageRelation.DisAdvantage;
			}
			else if (defenderProperty == Base_Character.CharacterProperties.Red)
			{
				result = DamageRelation.Advantage;
			}
		}
		else if (attackerProperty == Base_Character.CharacterProperties.Green)
		{
			if (defenderProperty == Base_Character.CharacterProperties.Blue)
			{
				result = DamageRelation.Advantage;
			}
			else if (defenderProperty == Base_Character.CharacterProperties.Red)
			{
				result = DamageRelation.DisAdvantage;
			}
		}
		else if (attackerProperty == Base_Character.CharacterProperties.Yellow && defenderProperty == Base_Character.CharacterProperties.Violet)
		{
			result = DamageRelation.Advantage;
		}
		else if (attackerProperty == Base_Character.CharacterProperties.Violet && defenderProperty == Base_Character.CharacterProperties.Yellow)
		{
			result = DamageRelation.Advantage;
		}
		return result;
	}

	/// <summary>
	/// Any property without a case stays white. Each channel is divided by 255 to turn a 0–255
	/// value into Unity's 0–1 range.
	/// </summary>
	public Color DetermineColor(Base_Character.CharacterProperties attackerProperty)
	{
		Color result = Color.white;
		switch (attackerProperty)
		{
		case Base_Character.CharacterProperties.Blue:
			result = new Color(0f, 186f / 255f, 1f);
			break;
		case Base_Character.CharacterProperties.Yellow:
			result = new Color(1f, 1f, 106f / 255f);
			break;
		case Base_Character.CharacterProperties.Green:
			result = new Color(0f, 1f, 78f / 255f);
			break;
		case Base_Character.CharacterProperties.Violet:
			result = new Color(163f / 255f, 43f / 255f, 246f / 255f);
			break;
		case Base_Character.CharacterProperties.Red:
			result = new Color(251f / 255f, 40f / 255f, 40f / 255f);
			break;
		}
		return result;
	}
}
