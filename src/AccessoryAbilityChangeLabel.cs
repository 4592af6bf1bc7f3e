/*
 * Fills a three-label row showing one accessory stat's name, its value before a change and its
 * value after, with a color per label and one shared font size. Both SetData overloads turn the
 * stat into a localization key through GetStringBagKey and format both numbers through
 * GetValueText. The string overload also accepts "LV" as a name; the Ability overload takes its
 * number format from the ability's Figure.
 */
using UnityEngine;
using System;

public class AccessoryAbilityChangeLabel : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel beforeValueLabel;
	public UILabel afterValueLabel;

	public void SetData( String name, int beforeValue,  int afterValue, Color nameColor, Color beforeValueColor, Color afterValueColor, int fontSize = 45 ){
		// The match ignores case, so "lv" or "Lv" also takes this branch, and the label then shows
		// the literal "LV" without localization.
		if(String.Compare(  name, "LV" , true) == 0){
			nameLabel.text = "LV";
		}else{
			// Enum.Parse ignores case but throws ArgumentException for a name that matches no
			// AbilityType member, so callers must pass "LV" or an enum member name.
			AccessoryData.Ability.AbilityType type = (AccessoryData.Ability.AbilityType)Enum.Parse(typeof(AccessoryData.Ability.AbilityType), name, true);
			nameLabel.text = Localization.Get(GetStringBagKey(type));
		}
		// This overload has no Figure to read, so both values are always plain numbers: 5 becomes
		// "5", never "5%".
		beforeValueLabel.text = GetValueText(AccessoryData.Ability.AbilityFigure.value,beforeValue);
		afterValueLabel.text = GetValueText(AccessoryData.Ability.AbilityFigure.value,afterValue);
		nameLabel.color = nameColor;
		beforeValueLabel.color = beforeValueColor;
		afterValueLabel.color = afterValueColor;

		nameLabel.fontSize = fontSize;
		beforeValueLabel.fontSize = fontSize;
		afterValueLabel.fontSize = fontSize;
	}

	public void SetData( AccessoryData.Ability ability, int beforeValue,  int afterValue, Color nameColor, Color beforeValueColor, Color afterValueColor, int fontSize = 45 ){
		nameLabel.text = Localization.Get(GetStringBagKey(ability.Type));
		// A percent ability shows 12 as "12%"; a value ability shows it as "12".
		beforeValueLabel.text = GetValueText(ability.Figure,beforeValue);
		afterValueLabel.text = GetValueText(ability.Figure,afterValue);
		nameLabel.color = nameColor;
		beforeValueLabel.color = beforeValueColor;
		afterValueLabel.color = afterValueColor;

		nameLabel.fontSize = fontSize;
		beforeValueLabel.fontSize = fontSize;
		afterValueLabel.fontSize = fontSize;
	}

	/// <summary>
	/// AbilityType values with no case here return an empty key.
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
	/// No "+" prefix here, unlike AccessoryAbilityLabel; a figure outside these two cases yields an
	/// empty string.
	/// </summary>
	private string GetValueText(AccessoryData.Ability.AbilityFigure abilityFigure,int value){
		string returnString = string.Empty;
		switch(abilityFigure){
		case AccessoryData.Ability.AbilityFigure.percent:
			returnString = value.ToString()+"%";
			break;
		case AccessoryData.Ability.AbilityFigure.value:
			returnString = value.ToString();
			break;
		}
		return returnString;
	}
}
