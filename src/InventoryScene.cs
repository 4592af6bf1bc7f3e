/*
 * Drives the inventory screen, where three tabbed inventories (character, accessory, material)
 * share one scene. A sell mode changes what a tap does: it either opens an item's details or adds
 * the item to a multi-selection for sale. Awake picks the starting tab through ChangeTab, which
 * sets currentInventory, and Start then initializes every inventory with multi-select off. A sale
 * runs SellStart, then item taps through SelectItem, then ConfirmPopup to open a SellPopup, with
 * AfterSellMethod as its callback to remove the sold items. currentInventory, inventoryType and
 * mode are the state these methods share, and moving to a tab of another type cancels sell mode.
 */
using UnityEngine;
using Shield.Inventory;

public class InventoryScene : BaseScene
{
    private enum SellMode
    {
        None,
        Sell
    }

    /// <summary>
    /// Localization keys written into the sell-mode button's RecursiveLocalize: SellCancel sets
    /// SELL and SellStart sets SELLCANCEL, so the button shows the action it will perform next.
    /// </summary>
    private const string SELL = "SELL";
    private const string SELLCANCEL = "SELLCANCEL";

    [SerializeField]
    BaseInventory currentInventory;

    [SerializeField]
    GameObject buttonSellConfirm;

    [SerializeField]
    GameObject buttonSellMode;

    [SerializeField]
    GameObject sellSentence;

    /// <summary>
    /// Indexed by position throughout the class: 0 holds the WarriorInventory, 1 the
    /// AccessoryInventory and 2 the MaterialInventory, and toggles follows the same order.
    /// </summary>
    [SerializeField]
    GameObject[] inventories;

    [SerializeField]
    UIToggle[] toggles;

    /// <summary>
    /// With None, a tap in SelectItem opens the item's detail popup. With Sell, a tap adds the item
    /// to the selection.
    /// </summary>
    SellMode mode;
    /// <summary>
    /// Mirrors currentInventory's type. SellStart and SellCancel read it to decide which protected
    /// items to block or unblock.
    /// </summary>
    Shield.Inventory.InventoryType inventoryType;

    void Awake()
    {
        mode = SellMode.None;

        // Runs in Awake so the starting tab and toggle flags are set before Start initializes the
        // inventories.
        SetToggleStartingState(SceneManager.Instance.inventoryInitialTab);

    }

    public override void Start()
    {
        for(int i = 0; i < inventories.Length; i ++)
        {
            inventories[i].GetComponent<BaseInventory>().isMultiSelect = false;
            inventories[i].GetComponent<BaseInventory>().Initialize();
        }

        base.Start();

        // The selection tutorial check runs only while the per-nickname PlayerPrefs value is below
        // 255. A missing key reads as 0, so the check runs.
        if(PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", 0)
            < 255) {
            // mesure : selection tutorial
            SelectionTutorialManager.Instance.CheckFlagState(this.gameObject, null);
        }
    }

    void SetToggleStartingState(Shield.Inventory.InventoryType inventoryType)
    {
        this.inventoryType = inventoryType;

        // An InventoryType outside these three cases leaves the toggles and currentInventory
        // unchanged.
        switch(inventoryType)
        {
            case Shield.Inventory.InventoryType.Character:
                toggles[0].startsActive = true;
                toggles[1].startsActive = false;
                toggles[2].startsActive = false;
                ChangeTab(inventories[0]);  // WarriorInventory
                break;

            case Shield.Inventory.InventoryType.Accessory:
                toggles[0].startsActive = false;
                toggles[1].startsActive = true;
                toggles[2].startsActive = false;
                ChangeTab(inventories[1]);  // AccessoryInventory
                break;

            case Shield.Inventory.InventoryType.Material:

                toggles[0].startsActive = false;
                toggles[1].startsActive = false;
                toggles[2].startsActive = true;
                ChangeTab(inventories[2]);  // MaterialInventory
                break;
        }
    }

    public void ChangeTab(GameObject inventoryObject) 
    {
        BaseInventory target = inventoryObject.GetComponent<BaseInventory>();

        // On the first call the target is adopted, so the type comparison below matches and no
        // sell cancel runs for the starting tab.
        if(currentInventory == null)
        {
            currentInventory = target;
        }

        // The accessory tab is refreshed and sorted on every call that targets it, including when
        // it is already the current tab.
        if( target.inventoryType == Shield.Inventory.InventoryType.Accessory ) {
            inventories[1].GetComponent<AccessoryInventory>().RefreshInventory();
            inventories[1].GetComponent<AccessoryInventory>().SortInventory();
        }

        // The tab being left is cleaned up before currentInventory is swapped: its selection is
        // cleared, multi-select is turned off and its protected items are unblocked. This must
        // happen first because the SellCancel that follows only unblocks items for the new
        // inventoryType.
        if(target.inventoryType != currentInventory.inventoryType)
        {
            if(currentInventory.itemSelector != null)
            {
                currentInventory.itemSelector.AllClear();
            }
            currentInventory.isMultiSelect = false;
            if(currentInventory.inventoryType == Shield.Inventory.InventoryType.Character)
                inventories[0].GetComponent<WarriorInventory>().UnblockProtectedCharacter();
            else if(currentInventory.inventoryType == Shield.Inventory.InventoryType.Accessory)
                inventories[1].GetComponent<AccessoryInventory>().UnblockProtectedAccessoey();

            inventoryType = target.inventoryType;
            currentInventory = target;
            SellCancel();
        }

        // The header text updates on every call, even when the same tab is chosen again.
        currentInventory.ChangeHeaderDescription(target.descriptionKey);

    }

    public void ButtonSellMode()
    {
        switch (mode)
        {
            case SellMode.None:
                SellStart();
                break;

            case SellMode.Sell:
                SellCancel();
                break;
        }

        // Refreshes after the mode change so the blocked or unblocked state shows. The material
        // inventory is not refreshed here.
        if(currentInventory.inventoryType == Shield.Inventory.InventoryType.Character)
            currentInventory.GetComponent<WarriorInventory>().RefreshInventory();

        if( currentInventory.inventoryType == Shield.Inventory.InventoryType.Accessory ) {
            currentInventory.GetComponent<AccessoryInventory>().RefreshInventory();
        }
    }

    void SellStart()
    {
        // Registers SellCancel with the back button so going back leaves sell mode. SellCancel
        // pops this entry again.
        BackButtonManager.Instance.PushPopup(this.gameObject, SellCancel);

        buttonSellConfirm.SetActive(true);

        buttonSellMode.SetActive(true);

        buttonSellMode.GetComponentInChildren<RecursiveLocalize>().key = SELLCANCEL;
        buttonSellMode.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
        buttonSellMode.GetComponent<UISprite>().color = Color.gray;

        sellSentence.SetActive(true);
        mode = SellMode.Sell;

        // Multi-select lets successive taps build up one selection for sale.
        currentInventory.isMultiSelect = true;

        // Protected characters or accessories are blocked while selling; SellCancel and ChangeTab
        // undo this.
        if(inventoryType == Shield.Inventory.InventoryType.Character)
        {
            inventories[0].GetComponent<WarriorInventory>().BlockProtectedCharacter();            
        }
        else if( inventoryType == Shield.Inventory.InventoryType.Accessory ) {
            inventories[1].GetComponent<AccessoryInventory>().BlockProtectedAccessory();
        }
    }

    void SellCancel()
    {
        BackButtonManager.Instance.PopPopup();

        if(currentInventory.itemSelector != null)
        {
            currentInventory.itemSelector.AllClear();
        }

        currentInventory.isMultiSelect = false;

        buttonSellConfirm.SetActive(false);

        sellSentence.SetActive(false);

        mode = SellMode.None;

        Debug.Log("count : " + currentInventory.GetItemCount());
        // The sell button stays visible only while the current inventory holds at least one item,
        // so selling the last item hides it.
        if(currentInventory.GetItemCount() > 0)
        {
            buttonSellMode.SetActive(true);

            buttonSellMode.GetComponentInChildren<RecursiveLocalize>().key = SELL;
            buttonSellMode.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
            buttonSellMode.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            buttonSellMode.SetActive(false);
        }

        if( inventoryType == Shield.Inventory.InventoryType.Character ) {
            inventories[ 0 ].GetComponent<WarriorInventory>().UnblockProtectedCharacter();
        }
        else if (inventoryType == Shield.Inventory.InventoryType.Accessory) {
            inventories[1].GetComponent<AccessoryInventory>().UnblockProtectedAccessoey();
        }

    }

    public void ConfirmPopup()
    {
        // Without a selection no popup is created.
        if(currentInventory.itemSelector.Count == 0)
        {
            return;
        }

        // The popup is parented under this scene's root object.
        GameObject prefablPopup = NGUITools.AddChild(transform.root.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/SellPopup", false)  as GameObject);

        SellPopup sellPopup = prefablPopup.GetComponent<SellPopup>();

        // AfterSellMethod is handed to SellPopup, which decides when to call it.
        sellPopup.SetSellInfo(currentInventory.inventoryType, currentInventory.itemSelector, AfterSellMethod);

    }

    public void AfterSellMethod()
    {
        // The selected objects are read for deletion before the selection is cleared at the end,
        // because the deletion depends on that list.
        currentInventory.DeleteItemInInventory(currentInventory.itemSelector.GetSelectedObjectList());

        currentInventory.RefreshCellCount();

        // Materials refresh their count label and scroll view. Characters and accessories are
        // re-sorted and then recounted.
        if(currentInventory.inventoryType == Shield.Inventory.InventoryType.Material)
        {
            currentInventory.GetComponent<MaterialInventory>().RefreshCountLabel();
            currentInventory.GetComponent<MaterialInventory>().RefreshScrollview();
        }
        else
        {
            if(currentInventory.inventoryType == Shield.Inventory.InventoryType.Character)
                currentInventory.GetComponent<WarriorInventory>().SortInventory();
            else if(currentInventory.inventoryType == Shield.Inventory.InventoryType.Accessory)
                currentInventory.GetComponent<AccessoryInventory>().SortInventory();

            currentInventory.CountItems();
        }

        // Only the selection is cleared, so sell mode stays on after a sale.
        currentInventory.itemSelector.AllClear();
    }

    public void SelectItem(GameObject itemObject)
    {
        if(mode == SellMode.Sell)
        {
            // In sell mode, tapping a character equipped in the party does nothing.
            if (currentInventory.inventoryType == Shield.Inventory.InventoryType.Character &&
                AccountManager.Instance.Account.party.isEquiped(itemObject.GetComponent<BaseElement>().ObjectId)) {
                return;
            }

            currentInventory.itemSelector.Select(itemObject);
            
        }
        else
        {
            currentInventory.OpenDetailPopup(itemObject);
        }
    }
}
