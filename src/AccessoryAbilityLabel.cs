/*
 * Fills a two-label row with one accessory stat's localized name and its value, always prefixed
 * with "+", in the given colors and font size. The string overload parses the name into an
 * AbilityType; the Ability overload uses the ability's own Type and Figure.
 * AccessoryCraftMaterialThumbnail creates one of these rows for each nonzero ability of a crafted
 * accessory.
 */
using UnityEngine;
using System;

public class AccessoryAbilityLabel : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel valueLabel;

	public void SetData( String name, int value, Color nameColor, Color valueColor, int fontSize = 45 ){
		// There is no "LV" case here, so any name that matches no AbilityType member, ignoring
		// case, makes Enum.Parse throw.
		AccessoryData.Ability.AbilityType type = (AccessoryData.Ability.AbilityType)Enum.Parse(typeof(AccessoryData.Ability.AbilityType), name, true);
		nameLabel.text = Localization.Get(GetStringBagKey(type));
		// The string overload always formats as a plain value, so 30 becomes "+30".
		valueLabel.text = GetValueText(AccessoryData.Ability.AbilityFigure.value,value);
		nameLabel.color = nameColor;
		valueLabel.color = valueColor;

		nameLabel.fontSize = fontSize;
		valueLabel.fontSize = fontSize;
	}

	public void SetData( AccessoryData.Ability ability, int value, Color nameColor, Color valueColor, int fontSize = 45 ){
		nameLabel.text = Localization.Get(GetStringBagKey(ability.Type));
		valueLabel.text = GetValueText(ability.Figure,value);
		nameLabel.color = nameColor;
		valueLabel.color = valueColor;

		nameLabel.fontSize = fontSize;
		valueLabel.fontSize = fontSize;
	}

	/// <summary>
	/// This is the same key mapping as in AccessoryAbilityChangeLabel, so a new ability type needs
	/// a case in both classes.
	/// </summary>
	private string GetStringBagKey(AccessoryData.Ability.AbilityType abilityType){
		string returnString = string.Empty;
		switch(abilityType){
			case AccessoryData.Ability.AbilityType.attackDamage:
				returnString = "AttackSimple";
				break;
			case AccessoryData.Ability.AbilityType.HP:
				returnString = "HP";
				break;
			case AccessoryData.Ability.AbilityType.breakAttackDamage:
				returnString = "BreakAttackSimple";
				break;
			case AccessoryData.Ability.AbilityType.criticalRate:
				returnString = "CriticalSimple";
				break;
		}
		return returnString;
	}

	/// <summary>
	/// A percent figure shows 10 as "+10%" and a value figure shows it as "+10"; any other figure
	/// gives an empty string.
	/// </summary>
	private string GetValueText(AccessoryData.Ability.AbilityFigure abilityFigure,int value){
		string returnString = string.Empty;
		switch(abilityFigure){
			case AccessoryData.Ability.AbilityFigure.percent:
				returnString = "+" +  value.ToString()+"%";
				break;
			case AccessoryData.Ability.AbilityFigure.value:
				returnString = "+" +  value.ToString();
				break;
		}
		return returnString;
	}
}
