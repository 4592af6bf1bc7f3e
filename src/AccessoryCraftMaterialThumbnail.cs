/*
 * Builds the material panel of the accessory craft dialog, with one thumbnail per required
 * material showing owned and required counts, plus the gold charge and the player's gold. SetData
 * must run first: it computes the charge, sets enableCraft and fills itemList with the spawned
 * thumbnails. AccessoryCraft then reads enableCraft, animates and clears itemList, and calls
 * ShowCraftedAccessoryAbility. That call swaps the material grid for the crafted accessory's
 * description and a rebuilt list of ability rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccessoryCraftMaterialThumbnail : MonoBehaviour {
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private GameObject materialTemplate;
	[SerializeField]
	public GameObject chargeObject;
	[SerializeField]
	private UILabel chargeLabel;
	[SerializeField]
	public GameObject havingGoldObject;
	[SerializeField]
	private UILabel havingGoldLabel;
	[SerializeField]
	public GameObject descriptionObject;
	[SerializeField]
	private UILabel descriptionLabel;

	public UIGrid resultGrid;
	/// <summary>
	/// Spawned material thumbnails in grid order. AccessoryCraft's animation reads and clears this
	/// same list.
	/// </summary>
	public List<GameObject> itemList;
	public int resultAbilityFontSize = 45;
	public Color resultAbilityNameColor = Color.white;
	public Color resultAbilityValueColor = Color.white;

	/// <summary>
	/// True only when the account's gold covers the charge computed in SetCraftCharge.
	/// </summary>
	public bool enableCraft { get; private set; }

	void Awake(){
		// SetData appends to this list, so it has to exist before SetData runs.
		itemList = new List<GameObject>();
		descriptionObject.SetActive(false);
	}

	public void SetData(AccessoryData resultAccessory){
		enableCraft = SetCraftCharge(resultAccessory);
		materialTemplate.SetActive(true);
		foreach(var item in resultAccessory.craftCondition){
			// Conditions with an empty templateId are skipped, as are IDs with no MaterialItemData
			// row.
			if(string.IsNullOrEmpty(item.templateId)){
				continue;
			}
			MaterialItemData itemData =  TableManager.Instance.GetDataByKey<MaterialItemData>(item.templateId);
			
			if(itemData == null){
				continue;
			}
			
			GameObject go = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
			
			// With the collider off, the thumbnail receives no NGUI input and works as display
			// only.
			go.GetComponent<BoxCollider>().enabled = false;
			
			MaterialItemElement element = go.AddComponent<MaterialItemElement>();
			// Factory reads the prefab's BaseElement before that component is removed, so only the
			// MaterialItemElement remains on the object.
			element.Factory(go.GetComponent<BaseElement>());
			DestroyImmediate(go.GetComponent<BaseElement>());
			
			element.SetData(itemData);
			
			MaterialInventoryItem inventoryItem = AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(item.templateId);
			element.countLabel.gameObject.SetActive(true);
			
			// Counts use NGUI color tags, and a missing or short material gets its owned count in
			// red. Owning 3 of a required 5 shows "(3/5)" with the 3 in red; owning none shows a
			// red 0.
			if(inventoryItem == null){
				element.countLabel.text = "[8dfb63](" + "[ff0000]0" +"[8dfb63]" + "/" + item.count + ")";
			}else if(inventoryItem.count < item.count){
				element.countLabel.text = "[8dfb63](" + "[ff0000]"+ inventoryItem.count + "[8dfb63]" + "/" + item.count + ")";
			}else{
				element.countLabel.text = "[8dfb63](" + inventoryItem.count + "/" + item.count + ")";
			}
			itemList.Add(go);
		}
		materialTemplate.SetActive(false);
	}

	/// <summary>
	/// The description is shown and the material grid hidden even when resultGrid is unassigned;
	/// ability rows are built only when resultGrid exists.
	/// </summary>
	public void ShowCraftedAccessoryAbility(AccessoryData craftedAccessoryData){
		descriptionObject.SetActive(true);
		descriptionLabel.text = Localization.Get(craftedAccessoryData.description);
		grid.gameObject.SetActive(false);
		if(resultGrid != null){
			// Clearing first means a repeated call replaces the rows instead of stacking them.
			ClearGrid(resultGrid);
			for(int index = 0; index < craftedAccessoryData.ability.Length ; index++){
				CreateAbilityLabel(resultGrid,craftedAccessoryData.ability[index],craftedAccessoryData.ability[index].value, resultAbilityNameColor, resultAbilityValueColor, resultAbilityFontSize);
			}
			resultGrid.Reposition();
		}
	}

	private void CreateAbilityLabel(UIGrid grid, AccessoryData.Ability ability, int value, Color abilityNameColor, Color valueColor, int abilityFontSize){
		// Abilities with a value of 0 produce no row.
		if(value == 0){
			return;
		}
		GameObject go = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/AbilityLabel") as GameObject);
		go.GetComponent<AccessoryAbilityLabel>().SetData(ability,value, abilityNameColor, valueColor, abilityFontSize);
	}

	private void ClearGrid(UIGrid grid){
		// DestroyImmediate is needed because Destroy only takes effect at the end of the frame, so
		// childCount would never drop and the loop would never end.
		while(grid.transform.childCount > 0){
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// The charge is a base value for the rank plus a flat 50000, so SR gives 30000 + 50000 =
	/// 80000, and a rank not listed gives 50000. Every label under chargeObject is turned white or
	/// red, and the result says whether the gold covers the charge.
	/// </summary>
	private bool SetCraftCharge(AccessoryData craftedAccessoryData){
		int charge = 0;
		switch(craftedAccessoryData.rank){
		case CharacterData.CardRank.N:
			charge = 10000;
			break;
		case CharacterData.CardRank.R:
			charge = 20000;
			break;
		case CharacterData.CardRank.SR:
			charge = 30000;
			break;
		case CharacterData.CardRank.SSR:
			charge = 40000;
			break;
		case CharacterData.CardRank.UR:
			charge = 50000;
			break;
		}
		
		charge += 50000;
		havingGoldLabel.text = Localization.Get("HavingGold") + " : " + AccountManager.Instance.Account.gold;
		chargeLabel.text = Localization.Get("CHARGE") + " : " + charge;
		
		// Equal amounts pass: 80000 gold against an 80000 charge returns true.
		if(AccountManager.Instance.Account.gold.Value >= charge){
			foreach(UILabel label in chargeObject.GetComponentsInChildren<UILabel>()){
				label.color = Color.white;
			}
			return true;
		}else{
			foreach(UILabel label in chargeObject.GetComponentsInChildren<UILabel>()){
				label.color = Color.red;
			}
			return false;
		}
	}
}
