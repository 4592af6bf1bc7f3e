/*
 * Implements TypePropertyChanger for NGUI sprites. It maps a character's property to a sprite name
 * and a tint, and its type to an icon name. Each method switches on the enum, and values without a
 * case leave the sprite as it is. The names are looked up in the atlas of the assigned UISprite.
 */
using UnityEngine;
public class TypePropertyChangerUISprite : MonoBehaviour, TypePropertyChanger
{
	public UISprite typeSprite;

	public UISprite propertySprite;

	public void ChangePropertySprite(Base_Character.CharacterProperties property)
	{
		// Property sprites are named with lowercase color words, one per property.
		switch (property)
		{
		case Base_Character.CharacterProperties.Blue:
			this.propertySprite.spriteName = "blue";
			break;
		case Base_Character.CharacterProperties.Red:
			this.propertySprite.spriteName = "red";
			break;
		case Base_Character.CharacterProperties.Green:
			this.propertySprite.spriteName = "green";
			break;
		case Base_Character.CharacterProperties.Yellow:
			this.propertySprite.spriteName = "yellow";
			break;
		case Base_Character.CharacterProperties.Violet:
			this.propertySprite.spriteName = "violet";
			break;
		case Base_Character.CharacterProperties.White:
			this.propertySprite.spriteName = "white";
			break;
		}
	}

	public void ChangeTypeSprite(Base_Character.CharacterType type)
	{
		switch (type)
		{
		case Base_Character.CharacterType.Power:
			this.typeSprite.spriteName = "power";
			break;
		case Base_Character.CharacterType.Break:
			this.typeSprite.spriteName = "break";
			break;
		case Base_Character.CharacterType.Critical:
			this.typeSprite.spriteName = "critical";
			break;
		case Base_Character.CharacterType.Heal:
			this.typeSprite.spriteName = "heal";
			break;
		// Nothing maps to the "none" icon; the sprite stays visible.
		case Base_Character.CharacterType.Nothing:
			this.typeSprite.spriteName = "none";
			break;
		}
	}

	public void ChangeTypeColor(Base_Character.CharacterProperties property)
	{
		// Only the type icon is tinted, with RGB components from 0 to 1. White maps to a mid grey
		// of about 0.5 per channel, not to white.
		switch (property)
		{
		case Base_Character.CharacterProperties.Blue:
			this.typeSprite.color = new Color(0f, 0.95686275f, 1f);
			break;
		case Base_Character.CharacterProperties.Red:
			this.typeSprite.color = new Color(1f, 0.7647059f, 0f);
			break;
		case Base_Character.CharacterProperties.Green:
			this.typeSprite.color = new Color(0.11764706f, 1f, 0f);
			break;
		case Base_Character.CharacterProperties.Yellow:
			this.typeSprite.color = new Color(1f, 0.99215686f, 0.60784316f);
			break;
		case Base_Character.CharacterProperties.Violet:
			this.typeSprite.color = new Color(0.8784314f, 0.18431373f, 1f);
			break;
		case Base_Character.CharacterProperties.White:
			this.typeSprite.color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
			break;
		}
	}
}
