/*
 * Reorders a list of inventory GameObjects by a chosen sort key and, for characters and
 * accessories, writes the sorted-by value into each item's frame text label. Sort reads the
 * element type from the first item's BaseElement and hands the list to one type-specific sorter,
 * which builds a new list through LINQ ordering. The matching label setter then runs over that
 * sorted list. Each item is expected to carry the component matching the first item's type, since
 * every key lambda calls GetComponent for that type directly. Material items are sorted but never
 * relabelled.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

namespace Shield.Inventory {
	public class ItemSorter {

		/// <summary>
		/// When false, both label setters return at once, so Sort only reorders and leaves whatever
		/// text the labels already hold; it can be switched between calls.
		/// </summary>
		public bool setLabel = true;

		/// <summary>
		/// Callers must use the returned list: whenever a sort case matches, it is a new List built
		/// by ToList, while the passed list keeps its original order.
		/// </summary>
		public List<GameObject> Sort( List<GameObject> itemList, BaseInventory.Sort sortType )
		{
			// Null or empty input comes back as given, which also keeps the itemList[0] access
			// below from running on an empty list.
			if( itemList == null || itemList.Count == 0 ) return itemList;

			Debug.Log( "itemList[0] : " + itemList[ 0 ].name );

			// Only the first item decides the branch, so the list is expected to hold a single
			// element type; element types other than these three fall through and the list is
			// returned in its original order.
			switch( itemList[ 0 ].GetComponent<BaseElement>().elementType ) {
			case BaseElement.ElementType.Character:
				itemList = SortCharacter( itemList, sortType );
				// Labels are set after sorting and on the sorted list, using the same sortType so
				// each label shows the value that ordered it.
				SetCharacterInformationLabel( itemList, sortType );
				break;
			case BaseElement.ElementType.Accessory:
				itemList = SortAccessory( itemList, sortType );
				SetAccessoryInformationLabel( itemList, sortType );
				break;
			case BaseElement.ElementType.MaterialItem:
				itemList = SortMaterialItem( itemList, sortType );
				break;
			}

			return itemList;
		}

		/// <summary>
		/// Apart from ObtainTime, every case here breaks ties on character.templateId descending
		/// (the tutorial branch of Rank excepted); sort types without a case leave the list as
		/// passed.
		/// </summary>
		List<GameObject> SortCharacter( List<GameObject> characterList, BaseInventory.Sort sortType )
		{
			switch( sortType ) {
			case BaseInventory.Sort.ObtainTime:
				// ObtainTime is keyed on characterId alone, highest first, with no secondary key.
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().character.characterId ).ToList();
				break;
			case BaseInventory.Sort.Level:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().character.level ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.Cost:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().characterData.characterCost ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.CharacterProperty:
				// CharacterProperty and CharacterType are the only character keys sorted ascending
				// on the primary value; their tie-break is still templateId descending.
				characterList = characterList.OrderBy( it => it.GetComponent<CharacterElement>().characterData.characterProperties ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.CharacterType:
				characterList = characterList.OrderBy( it => it.GetComponent<CharacterElement>().characterData.characterType ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			// While tutorialProgress is below 7, rank ties are broken by characterId ascending, so
			// two rank-5 characters with ids 10 and 12 come out 10 then 12; from 7 on, ties fall
			// back to templateId descending like the other keys.
			case BaseInventory.Sort.Rank:
				// チュートリアルでソートがランク順になるので特殊分岐がついている
				if( AccountManager.Instance.Account.tutorialProgress < 7 ) characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().characterData.rank ).ThenBy( it => it.GetComponent<CharacterElement>().character.characterId ).ToList();
				else characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().characterData.rank ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.HP:
				// The stat keys read CharacterElement's added values rather than characterData,
				// and the label setter shows these same fields, so displayed numbers match the
				// ordering.
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().addedHP ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.AttackDamage:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().addedAttackDamage ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.BreakAttackDamage:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().addedBreakAttackDamage ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.Combo:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().characterData.attackCombo ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.CriticalRate:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().characterData.criticalRate ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			case BaseInventory.Sort.Transmission:
				characterList = characterList.OrderByDescending( it => it.GetComponent<CharacterElement>().character.awakenCount ).ThenByDescending( it => it.GetComponent<CharacterElement>().character.templateId ).ToList();
				break;
			}
			return characterList;
		}

		/// <summary>
		/// Cost, CharacterType, Combo, CriticalRate and Transmission have no case here, so those
		/// sort types return the accessory list unchanged.
		/// </summary>
		List<GameObject> SortAccessory( List<GameObject> accessoryList, BaseInventory.Sort sortType )
		{
			switch( sortType ) {
			case BaseInventory.Sort.ObtainTime:
				accessoryList = accessoryList.OrderByDescending( it => it.GetComponent<AccessoryElement>().accessory.accessoryId ).ToList();
				break;
			case BaseInventory.Sort.Level:
				accessoryList = accessoryList.OrderByDescending( it => it.GetComponent<AccessoryElement>().accessory.level ).ThenByDescending( it => it.GetComponent<AccessoryElement>().accessory.templateId ).ToList();
				break;
			case BaseInventory.Sort.CharacterProperty:
				// Tie-breaks for CharacterProperty and Rank read templateId from accessoryData,
				// whereas Level and the stat keys read it from accessory.
				accessoryList = accessoryList.OrderBy( it => it.GetComponent<AccessoryElement>().accessoryData.accessoryProperties ).ThenByDescending( it => it.GetComponent<AccessoryElement>().accessoryData.templateId ).ToList();
				break;
			case BaseInventory.Sort.Rank:
				accessoryList = accessoryList.OrderByDescending( it => it.GetComponent<AccessoryElement>().accessoryData.rank ).ThenByDescending( it => it.GetComponent<AccessoryElement>().accessoryData.templateId ).ToList();
				break;
			case BaseInventory.Sort.HP:
				accessoryList = accessoryList.OrderByDescending( it => it.GetComponent<AccessoryElement>().accessory.HP ).ThenByDescending( it => it.GetComponent<AccessoryElement>().accessory.templateId ).ToList();
				break;
			case BaseInventory.Sort.AttackDamage:
				accessoryList = accessoryList.OrderByDescending( it => it.GetComponent<AccessoryElement>().accessory.attackDamage ).ThenByDescending( it => it.GetComponent<AccessoryElement>().accessory.templateId ).ToList();
				break;
			case BaseInventory.Sort.BreakAttackDamage:
				accessoryList = accessoryList.OrderByDescending( it => it.GetComponent<AccessoryElement>().accessory.breakAttackDamage ).ThenByDescending( it => it.GetComponent<AccessoryElement>().accessory.templateId ).ToList();
				break;
			}
			return accessoryList;
		}

		/// <summary>
		/// Only ObtainTime, CharacterProperty and Rank reorder materials; every other sort type
		/// reaches default and returns the list as passed.
		/// </summary>
		List<GameObject> SortMaterialItem( List<GameObject> materialItemList, BaseInventory.Sort sortType )
		{
			switch( sortType ) {
			case BaseInventory.Sort.ObtainTime:
				materialItemList = materialItemList.OrderByDescending( it => it.GetComponent<MaterialItemElement>().material.itemId ).ToList();
				break;
			case BaseInventory.Sort.CharacterProperty:
				// Materials with the same materialProperties are ordered by rank descending, not
				// by templateId.
				materialItemList = materialItemList.OrderBy( it => it.GetComponent<MaterialItemElement>().materialData.materialProperties ).ThenByDescending( it => it.GetComponent<MaterialItemElement>().materialData.rank ).ToList();
				break;
			case BaseInventory.Sort.Rank:
				materialItemList = materialItemList.OrderByDescending( it => it.GetComponent<MaterialItemElement>().materialData.rank ).ThenByDescending( it => it.GetComponent<MaterialItemElement>().materialData.templateId ).ToList();
				break;
			default:
				break;
			}
			return materialItemList;
		}

		/// <summary>
		/// Writes into each item's frameMaker.textLabel the value the list was sorted by,
		/// overwriting any earlier text.
		/// </summary>
		void SetCharacterInformationLabel( List<GameObject> itemList, BaseInventory.Sort sortType )
		{
			if( !setLabel ) return;

			switch( sortType ) {
			case BaseInventory.Sort.Cost:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.characterData.characterCost.ToString();
				}
				break;
			case BaseInventory.Sort.HP:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.addedHP.ToString();
				}
				break;
			case BaseInventory.Sort.AttackDamage:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.addedAttackDamage.ToString();
				}
				break;
			case BaseInventory.Sort.BreakAttackDamage:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.addedBreakAttackDamage.ToString();
				}
				break;
			case BaseInventory.Sort.Combo:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.characterData.attackCombo.ToString();
				}
				break;
			case BaseInventory.Sort.CriticalRate:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.characterData.criticalRate.ToString();
				}
				break;
			case BaseInventory.Sort.Transmission:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = characterElement.character.awakenCount.ToString();
				}
				break;
			// Level, ObtainTime, Rank, CharacterProperty and CharacterType all land here and show
			// the level, so a level-12 character reads "Lv.12".
			default:
				foreach( var item in itemList ) {
					var characterElement = item.GetComponent<CharacterElement>();
					characterElement.frameMaker.textLabel.text = "Lv." + characterElement.character.level.ToString();
				}
				break;
			}
		}

		/// <summary>
		/// Only HP, AttackDamage and BreakAttackDamage show their stat, read from accessory; every
		/// other sort type shows the level with a "Lv." prefix.
		/// </summary>
		void SetAccessoryInformationLabel( List<GameObject> itemList, BaseInventory.Sort sortType )
		{
			if( !setLabel ) return;

			switch( sortType ) {
			case BaseInventory.Sort.Level:
				foreach( var item in itemList ) {
					var sortInformationComponent = item.GetComponent<AccessoryElement>();
					sortInformationComponent.frameMaker.textLabel.text = "Lv." + sortInformationComponent.accessory.level.ToString();
				}
				break;
			case BaseInventory.Sort.HP:
				foreach( var item in itemList ) {
					var sortInformationComponent = item.GetComponent<AccessoryElement>();
					sortInformationComponent.frameMaker.textLabel.text = sortInformationComponent.accessory.HP.ToString();
				}
				break;
			case BaseInventory.Sort.AttackDamage:
				foreach( var item in itemList ) {
					var sortInformationComponent = item.GetComponent<AccessoryElement>();
					sortInformationComponent.frameMaker.textLabel.text = sortInformationComponent.accessory.attackDamage.ToString();
				}
				break;
			case BaseInventory.Sort.BreakAttackDamage:
				foreach( var item in itemList ) {
					var sortInformationComponent = item.GetComponent<AccessoryElement>();
					sortInformationComponent.frameMaker.textLabel.text = sortInformationComponent.accessory.breakAttackDamage.ToString();
				}
				break;
			// Covers every sort type besides the four above, including those SortAccessory left
			// unsorted, so their labels still show the level.
			default:
				foreach( var item in itemList ) {
					var sortInformationComponent = item.GetComponent<AccessoryElement>();
					sortInformationComponent.frameMaker.textLabel.text = "Lv." + sortInformationComponent.accessory.level.ToString();
				}
				break;
			}
		}
	}
}
