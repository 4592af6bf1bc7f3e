/*
 * Shows the material side of the enhancement popup: one non-interactive card per material, the
 * charge against the player's gold, and, after enhancing, before-and-after stat labels. The result
 * popup creates it and fills it through SetData and SetPrice. During its effect the popup moves
 * the cards in itemList, and it then calls ShowEnhancedAccessoryAbility, which hides the material
 * cards and fills resultGrid.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryEnhancementResultThumbnail : MonoBehaviour 
{
	[SerializeField] private UIScrollView scrollView = null;
	[SerializeField] private UIGrid grid = null;
	[SerializeField] public GameObject chargeObject = null;
	[SerializeField] private UILabel chargeLabel = null;
	[SerializeField] public GameObject havingGoldObject = null;
	[SerializeField] private UILabel havingGoldLabel = null;

	public UIGrid resultGrid;
	public GameObject levelChangeLabel;
	
	public List<GameObject> itemList;
	public int resultAbilityFontSize = 45;
	public Color resultAbilityNameColor = Color.white;
	public Color resultAbilityBeforeColor = Color.white;
	public Color resultAbilityAfterColor = Color.yellow;

	void Awake()
	{
		// itemList tracks the cards that SetData creates; the result popup's effect reads this
		// list and clears it.
		itemList = new List<GameObject> ();
	}

	public void SetData(List<AccessoryInventoryItem> materialList)
	{
		foreach (AccessoryInventoryItem d in materialList) {
			GameObject item = NGUITools.AddChild (grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
			item.GetComponent<BoxCollider> ().enabled = false;

			AccessoryElement accessoryEl = item.AddComponent<AccessoryElement> ();
			accessoryEl.Factory (item.GetComponent<BaseElement> ());
			
			DestroyImmediate (item.GetComponent<BaseElement> ());
			
			accessoryEl.SetData (d);

			itemList.Add(item);
		}
	}
		
	public void SetPrice(int price)
	{
		havingGoldLabel.text = Localization.Get("HavingGold") + " : " + AccountManager.Instance.Account.gold.ToString ();
		chargeLabel.text = Localization.Get("CHARGE") + " : " + price.ToString ();

		// Every label under chargeObject turns white when gold covers the price and red otherwise.
		// For example, 1000 gold against a price of 1800 makes them red, and an exactly equal
		// amount counts as enough.
		if (AccountManager.Instance.Account.gold.Value >= price) {
			UILabel[] text = chargeObject.GetComponentsInChildren<UILabel>();
			foreach (UILabel t in text) {
				t.color = Color.white;
			}
		} else {
			UILabel[] text = chargeObject.GetComponentsInChildren<UILabel>();
			foreach (UILabel t in text) {
				t.color = Color.red;
			}

		}
	}
	
	/* 강화된 결과 레이블 표시.
	 * 강화 처리 시 Client Log '레벨 변화', '공격력 변화', 'HP 변화' 등을 '현재 -> 변화된 수치'로 표시해야하는데 Weapon, Equipment과 AccessoryData가
	 * 동일 table을 사용하지 않고 유저데이터에서 현재 강화된 수치를 갖고 있지 않아 사전 처리에서 강화 결과 수치를 예측해 처리할 수 없게 됨.
	 */
	public void ShowEnhancedAccessoryAbility(AccessoryInventoryItem beforeData, AccessoryInventoryItem afterData)
	{
		// The material cards are hidden and old result labels are removed first, so repeated calls
		// do not stack labels.
		grid.gameObject.SetActive(false);

		if(resultGrid != null)
		{
			ClearGrid(resultGrid);
			levelChangeLabel.SetActive(true);
			// The level row reuses the existing levelChangeLabel object, while each stat row below
			// is created from a prefab.
			levelChangeLabel.GetComponent<AccessoryAbilityChangeLabel>().SetData("LV", beforeData.level, afterData.level, resultAbilityNameColor, resultAbilityBeforeColor, resultAbilityAfterColor, resultAbilityFontSize);
			CreateAbilityLabel(resultGrid, "attackDamage", beforeData.attackDamage, afterData.attackDamage, resultAbilityNameColor, resultAbilityBeforeColor, resultAbilityAfterColor, resultAbilityFontSize);
			CreateAbilityLabel(resultGrid, "hp", beforeData.HP, afterData.HP, resultAbilityNameColor, resultAbilityBeforeColor, resultAbilityAfterColor, resultAbilityFontSize);
			CreateAbilityLabel(resultGrid, "breakAttackDamage", beforeData.breakAttackDamage, afterData.breakAttackDamage, resultAbilityNameColor, resultAbilityBeforeColor, resultAbilityAfterColor, resultAbilityFontSize);
			CreateAbilityLabel(resultGrid, "criticalRate", beforeData.criticalRate, afterData.criticalRate, resultAbilityNameColor, resultAbilityBeforeColor, resultAbilityAfterColor, resultAbilityFontSize);
			// The grid is repositioned after the children are added so the new labels get laid
			// out.
			resultGrid.Reposition();
		}
	}

	/* 강화 결과 출력
	 */
	private void CreateAbilityLabel(UIGrid grid, string abilityName, int beforeValue, int afterValue, Color abilityNameColor, Color beforeValueColor, Color afterValueColor, int abilityFontSize)
	{
		// A stat whose new value is 0 gets no row. For example, an accessory with criticalRate 0
		// after enhancing shows only its other stats.
		if (afterValue == 0) return;
		GameObject newLabel = NGUITools.AddChild(resultGrid.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/AbilityChangeLabel") as GameObject);
		newLabel.GetComponent<AccessoryAbilityChangeLabel>().SetData(abilityName, beforeValue, afterValue, abilityNameColor, beforeValueColor, afterValueColor, abilityFontSize);
	}

	private void ClearGrid(UIGrid grid)
	{
		// DestroyImmediate removes the child at once, so childCount falls on each pass. A deferred
		// Destroy would leave the count unchanged and this loop would never end.
		while ( grid.transform.childCount > 0 ) 
		{
			DestroyImmediate( grid.transform.GetChild(0).gameObject );
		}
	}
}
