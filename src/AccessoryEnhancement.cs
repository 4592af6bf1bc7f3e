/*
 * Drives the accessory enhancement screen. The player first picks a base accessory, then material
 * accessories, and then opens a result popup that performs the enhancement. One inventory panel
 * serves both picks and is switched by mode; the end of a base pick reaches SetBaseCard through
 * the delegate registered in Awake, and CompleteSelectionMaterials copies the material pick into
 * materialInventoryItems. Every step reads baseInventoryItem and materialInventoryItems, and the
 * gold viewer is recalculated whenever either changes, which decides whether the enhance button is
 * touchable. OnEnable resets everything through Init, so each opening starts with no base
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield;
using Shield.Accessory;
using Shield.Inventory;

public class AccessoryEnhancement : MonoBehaviour
{
	[SerializeField] private GameObject materialDisable;	// 능력치 전용 프레임이 비활성화면 보여줌.

	public AccessoryEnhancementInventory inventory = null;	// 인벤토리
	[SerializeField] private GameObject baseCard;		// 강화할 악세서리 카드
	[SerializeField] private GameObject baseCardEmpty;	// 강화할 악세서리가 없는 상태 카드
	[SerializeField] private AccessoryInfo baseCardInfo;			// AccessoryInfo 스크립트
	public AccessoryInventoryItem baseInventoryItem = null; // 강화할 악세사리 인벤토리 아이템.

	[SerializeField] private AccessoryMaterialList materialCardList;			// 강화 재료 카드 리스트
	public List<AccessoryInventoryItem> materialInventoryItems = null;	// 강화 재료 인벤토리 리스트

	[SerializeField] private EnhanceGoldCalculator goldViewer;		// 강화 비용 계산 및 표시
	private GameObject enhanceResultPopup = null;	// 강화 결과 팝업.

	[SerializeField] private UILabel titleDescription;

	[SerializeField] private ExtButton enhanceButton;		// 강화 버튼
	[SerializeField] private Color enhanceButtonNormalColor;

	private SelectionMode mode = SelectionMode.SelectBaseAccessory;

	public enum SelectionMode
	{
		SelectBaseAccessory = 0,		// 강화할 악세서리 선별
		SelectMaterialAccessories,		// 강화 재료 악세서리 선별
	}

	void Awake()
	{
		// The list is created here because Init, which runs from OnEnable after Awake, clears it
		// and needs it to exist before the first OnEnable.
		materialInventoryItems = new List<AccessoryInventoryItem>();

		inventory.inventoryType = InventoryType.Accessory;
		// SetBaseCard receives the card picked in the inventory and treats a null card as clearing
		// the base selection.
		inventory.SetSelectionEndDelegate(SetBaseCard);
	}

	void OnEnable()
	{
		Init ();
	}

	public void Init ()
	{
		mode = SelectionMode.SelectBaseAccessory;
		ButtonisEnabled (false);

		baseInventoryItem = null;
		materialInventoryItems.Clear();

		// SetBaseCard(null) removes any base card left from an earlier visit, and the refresh then
		// resets the info panel through its Init.
		SetBaseCard(null);
		RefreshBaseAccessoryCard();

		materialDisable.SetActive (true);

		materialCardList.gameObject.SetActive (false);
		materialCardList.ClearCardList ();

		SetTitleDescription();

		// The inventory is put back in base mode with no base item, pruned of entries that no
		// longer exist, refreshed and sorted, then hidden until a card button opens it.
		inventory.currentBaseItem = null;
		inventory.mode = mode;
		inventory.DeleteNotExistItem();
		
		inventory.RefreshInventory();
		inventory.SortInventory();
		inventory.gameObject.SetActive (false);
	}

	// 강화 버튼 활성화/비활성화
	public void ButtonisEnabled(bool isEnabled)
	{
		if (isEnabled) {
			GameButtons.SetButtonTouchable (enhanceButton, true, enhanceButtonNormalColor, true);
		} else {
			GameButtons.SetButtonTouchable (enhanceButton, false, Color.gray, true);
		}
	}

	public void SetTitleDescription()
	{
		titleDescription.GetComponent<RecursiveLocalize>().key = "AccessoryEnhancement";
		titleDescription.GetComponent<RecursiveLocalize>().OnLocalize();
	}

	// 강화 버튼 클릭
	public void OnEnhanceButton()
	{
		// This guard matches the button state: nothing happens without a base, at least one
		// material, and enough gold for the cost the gold viewer last computed.
		if (baseInventoryItem == null
		    || materialInventoryItems.Count == 0
		    || !goldViewer.IsEnoughGold()) {
			return;
		}

		GameObject popup = NGUITools.AddChild (gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/EnhancementResult") as GameObject);

		AccessoryEnhancementResult result = popup.GetComponent<AccessoryEnhancementResult> ();
		// The popup receives this same list object, so clearing materialInventoryItems later also
		// empties the popup's list.
		result.SetAccessories (baseInventoryItem, materialInventoryItems);
		result.calledAfterEnhancement = OnEnhancementResult;
	}

	// 강화 결과 팝업창에서 강화, 서버에서 강화 처리 후 호출됨.
	public void OnEnhancementResult(AccessoryInventoryItem resultInventoryItem)
	{
		Debug.Log ("OnEnhancementResult() accessoryId : " + resultInventoryItem.accessoryId);

		ButtonisEnabled (true);

		// The popup's result item replaces the base, so the same accessory can be enhanced again
		// with new materials.
		baseInventoryItem = resultInventoryItem;
		baseCard.GetComponentInChildren<AccessoryElement> ().SetData(baseInventoryItem);
		baseCardInfo.SetData (baseInventoryItem);

		// 강화에 쓰인 카드 삭제.
		inventory.DeleteItemInInventory (materialInventoryItems);

		materialInventoryItems.Clear ();
		materialCardList.ClearCardList ();

		// The list was just cleared, so the cost is recalculated for no materials and the check
		// below is false, which leaves the button disabled until a new material pick completes.
		goldViewer.CalculateGold (baseInventoryItem, materialInventoryItems);

		bool isEnough = goldViewer.IsEnoughGold () && materialInventoryItems.Count > 0;
		ButtonisEnabled (isEnough);
	}

	// 강화할 악세사리 선택 창 On
	public void OnBaseCardButton()
	{
		mode = SelectionMode.SelectBaseAccessory;
		inventory.TurnOnInventory (mode);
	}

	private void RefreshBaseAccessoryCard()
	{
		if (baseInventoryItem == null) {
			baseCardInfo.Init();
		} else {
			baseCardInfo.SetData (baseInventoryItem);
		}
	}

	// 강화 재료 악세사리 선택창 On
	public void OnMaterialAccessoryButton()
	{
		if (baseInventoryItem == null) {
			return;
		}

		mode = SelectionMode.SelectMaterialAccessories;
		inventory.TurnOnInventory (mode);
	}

	// 강화 가능여부, 골드 부족 X, 강화재료가 1개 이상
	private bool IsAvailableEnhancement()
	{
		return goldViewer.IsEnoughGold () && materialInventoryItems.Count > 0;
	}

	// 강화할 악세사리 카드 설정
	private void SetBaseCard(GameObject selectedCard)
	{
		// Null clears the base selection. The child destroyed here is the card built by the other
		// branch, which is the only child this code adds to baseCard.
		if (selectedCard == null) {
			baseInventoryItem = null;
			if (baseCard.transform.childCount > 0) {
				Destroy (baseCard.transform.GetChild (0).gameObject);
			}
			baseCardEmpty.SetActive (true);
			materialDisable.SetActive (true);

			materialCardList.gameObject.SetActive (false);
		} else {
			Debug.Log ("SetBaseCard() : " + selectedCard.GetComponent<AccessoryElement>().accessory.templateId);
			baseInventoryItem = selectedCard.GetComponent<AccessoryElement> ().accessory;
			baseCardEmpty.SetActive (false);

			// The card is built once from the generic ItemTemplate: its collider is turned off so
			// it takes no touches, and its BaseElement is swapped for an AccessoryElement via
			// Factory. Later picks only rebind its data.
			if (baseCard.transform.childCount == 0) {
				GameObject item = NGUITools.AddChild (baseCard.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
				item.GetComponent<BoxCollider> ().enabled = false;

				AccessoryElement accessoryEl = item.AddComponent<AccessoryElement> ();
				accessoryEl.Factory (item.GetComponent<BaseElement> ());
				
				DestroyImmediate (item.GetComponent<BaseElement> ());

				accessoryEl.SetData (baseInventoryItem);
				accessoryEl.frameMaker.textLabel.gameObject.SetActive (false);
			} else {
				baseCard.GetComponentInChildren<AccessoryElement> ().SetData (baseInventoryItem);
			}

			materialDisable.SetActive(false);
			materialCardList.gameObject.SetActive (true);
			// A new base drops any materials chosen earlier: the list and cards are cleared, the
			// cost is recomputed for no materials, and the button is disabled.
			materialCardList.ClearCardList ();
			materialInventoryItems.Clear ();
			goldViewer.CalculateGold (baseInventoryItem, materialInventoryItems);
			ButtonisEnabled (false);
		}

		// Runs after the branch above so the info panel shows the current baseInventoryItem.
		RefreshBaseAccessoryCard();
	}

	// 재료 선택 완료
	public void CompleteSelectionMaterials()
	{
		SetTitleDescription();

		RefreshSelectedMaterialList ();
		materialCardList.RefreshCardList ();

		inventory.gameObject.SetActive (false);

		goldViewer.CalculateGold (baseInventoryItem, materialInventoryItems);

		// Set buttonEnable if isEnough gold and exist AccessoryInventoryItem
		bool isEnough = goldViewer.IsEnoughGold () && materialInventoryItems.Count > 0;
		ButtonisEnabled (isEnough);
	}

	// 재료 선택창에서 선택된 악세사리 갱신
	private void RefreshSelectedMaterialList()
	{
		// The list is rebuilt from the inventory's current selection, so deselected objects drop
		// out and each selected card maps to its accessory item.
		materialInventoryItems.Clear ();

		foreach (GameObject go in inventory.itemSelector.GetSelectedObjectList()) {
			materialInventoryItems.Add (go.GetComponent<AccessoryElement> ().accessory);
		}
	}
}
