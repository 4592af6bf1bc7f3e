/*
 * Fills an inventory tile for a character and adds stat totals with accessory bonuses, cost-over
 * marking and an empty state. An inventory item with a null character id clears the tile through
 * SetEmpty. Otherwise the tile takes the item's id, its table row, rank and protect state, and
 * redraws its frame. Factory copies a template BaseElement's serialized wiring and callbacks so
 * this component can replace it.
 */
using UnityEngine;
using Shield.Inventory;

public class CharacterElement : BaseElement
{
	const int LIMITBREAK_WEIGHT_VALUE = 5;
	public CharacterData characterData { get; private set; }
	public CharacterInventoryItem character { get; private set; }
	/// <summary>
	/// Each total is the base stat plus the accessory bonus of that type, and the bonus is computed
	/// from the same base stat. These totals read character, so they require SetData with an owned
	/// character first.
	/// </summary>
	public int addedAttackDamage { get { return character.attackDamage + character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.attackDamage, character.attackDamage); } }
	public int addedHP { get { return character.HP + character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.HP, character.HP); } }
	public int addedBreakAttackDamage { get { return character.breakAttackDamage + character.GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType.breakAttackDamage, character.breakAttackDamage); } }

	public void SetData(CharacterInventoryItem character)
	{
		this.elementType = BaseElement.ElementType.Character;
		// The item itself must be non-null; only its character id decides between filling the tile
		// and emptying it.
		if (character.characterId != null)
		{
			ObjectId = character.characterId;
			templateId = character.templateId;
			characterData = TableManager.Instance.GetDataByKey<CharacterData>(character.templateId);
			rank = characterData.rank;
			this.character = character;

			protectImage.SetActive(character.isProtect);
			if (frameMaker != null)
			{
				// The label is recoloured when the character is at the highest level reachable
				// with all limit breaks. For maxLevel 50 and maxLimitBreakCount 4 that is 50 + 5 ×
				// 4 = 70, so only a level-70 character matches.
				if (characterData.maxLevel + LIMITBREAK_WEIGHT_VALUE * (characterData.maxLimitBreakCount) == character.level)
				{
					frameMaker.textLabel.color = new Color(0f / 255f, 246f / 255f, 255f / 255f);
				}
				frameMaker.SetFrame(character, Shield.Inventory.BaseInventory.Sort.None);
			}

		}
		else
		{
			SetEmpty();
		}
	}

	public void SetData(CharacterData characterData)
	{
		this.elementType = BaseElement.ElementType.Character;
		templateId = characterData.templateId.ToString();
		this.characterData = characterData;
		rank = characterData.rank;
		protectImage.SetActive(false);
		if (character != null && frameMaker != null)
			frameMaker.SetFrame(character, Shield.Inventory.BaseInventory.Sort.None);
	}

	public void Factory(BaseElement baseElement)
	{
		frameMaker = baseElement.frameMaker;
		exist = baseElement.exist;
		stateLabel = baseElement.stateLabel;
		selectCover = baseElement.selectCover;
		disableBoard = baseElement.disableBoard;
		costOver = baseElement.costOver;
		rank = baseElement.rank;
		protectImage = baseElement.protectImage;

		onClickDelegate = baseElement.onClickDelegate;
		onLongTimePressDelegate = baseElement.onLongTimePressDelegate;
		this.GetComponent<LongTimePressButton>().LongTimePress.Clear();
		this.GetComponent<LongTimePressButton>().LongTimePress.Add(new EventDelegate(delegate
		{
			LongTimePass();
		}));
	}
	public void TurnOnCostOver()
	{
		if (costOver != null)
		{
			// Turning off the collider stops taps on a tile whose cost would go over the limit;
			// the tile must have a BoxCollider.
			gameObject.GetComponent<BoxCollider>().enabled = false;
			costOver.SetActive(true);
		}
	}

	public void TurnOffCostOver()
	{
		if (costOver != null)
		{
			gameObject.GetComponent<BoxCollider>().enabled = true;
			costOver.SetActive(false);
		}
	}

	public void SetEmpty()
	{
		Debug.Log("SetEmpty()");
		// Only the GameObject name is blanked, and the hidden frame stays inactive until something
		// re-enables it.
		this.gameObject.name = string.Empty;
		characterData = null;
		character = null;
		if (frameMaker != null)
			frameMaker.gameObject.SetActive(false);
	}
}
