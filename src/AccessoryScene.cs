/*
 * Drives the accessory screen's four tabs: enhancement, craft, equipment and extract. Awake reads
 * the requested starting tab from SceneManager, marks the matching toggle as starting active and
 * switches to that tab. Start then initializes the inventories. ChangeTab is the single path for
 * switching tabs. It keeps the current tab in tabType, updates the title images, refreshes the
 * panel for that tab and re-checks the selection tutorial. Close first backs out of an open
 * enhancement inventory before leaving the scene. The toggles and inventories arrays are indexed
 * by the TabType values, so their order in the inspector must match the enum.
 */
using System;
using Shield.Inventory;
using UnityEngine;

/// <summary>
/// 탭 순서 : [강화 - 제작 - 장착 - 분해]
/// </summary>
public class AccessoryScene : BaseScene
{
    /// <summary>
    /// The numeric value of each member is used as an index into toggles and inventories, and each
    /// name must match the tabName strings passed to ChangeTab.
    /// </summary>
    public enum TabType
    {
        Enhancement,
        Craft,
        Equipment,
        Extract
    }

    public AccessoryInventory accessoryInventory;
    public AccessoryEnhancement accessoryEnhancement;
    public UIToggle accessoryToggle;

    [SerializeField]
    private GameObject titleImageSingle;
    [SerializeField]
    private GameObject titleImageMultiple;

    [SerializeField]
    private UIToggle[] toggles;
    [SerializeField]
    private GameObject[] inventories;

    /// <summary>
    /// Starts at a value that is not any member, so the first ChangeTab call never hits the
    /// same-tab early return.
    /// </summary>
    private TabType tabType = (TabType)(-1);

    private void Awake()
    {
        SetToggleStartingState(SceneManager.Instance.accessoryInitialTab);
    }

    /// <summary>
    /// The enhancement inventory is initialized through accessoryEnhancement. Extract mode is set
    /// before the loop so that the extract inventory initializes already in that mode.
    /// </summary>
    public override void Start()
    {
        accessoryEnhancement.inventory.Initialize();
        inventories[(int)TabType.Extract].GetComponent<AccessoryInventory>().isExtractMode = true;
        // Starts at 1 because index 0 is the enhancement panel, which was handled above. Objects
        // without a BaseInventory are skipped.
        for (int i = 1; i < inventories.Length; i++)
        {
            if (inventories[i].GetComponent<BaseInventory>() != null)
            {
                inventories[i].GetComponent<BaseInventory>().isMultiSelect = false;
                inventories[i].GetComponent<BaseInventory>().Initialize();
            }
        }

        base.Start();

        //맨처음 시작 시 튜토리얼 표시 여부 결정
        if (PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", 0) < 255)
        {
            // The tutorial check runs only while this account's stored tutorial value, keyed by
            // nickname, is below 255. A missing key reads as 0.
            SelectionTutorialManager.Instance.CheckFlagState(gameObject, accessoryEnhancement.gameObject);
        }
    }

    /// <summary>
    /// On the enhancement tab with its inventory open, the back action only closes that inventory,
    /// and a second back leaves the scene.
    /// </summary>
    public override void Close()
    {
        if (tabType == TabType.Enhancement && accessoryEnhancement.inventory.isActiveAndEnabled)
        {
            accessoryEnhancement.inventory.Back();
            return;
        }
        base.Close();
    }

    /// <summary>
    /// Any value outside the four members matches no case, so no toggle is marked and no tab is
    /// opened.
    /// </summary>
    private void SetToggleStartingState(TabType tabType)
    {
        switch (tabType)
        {
            case TabType.Enhancement:
                toggles[0].startsActive = true;
                toggles[1].startsActive = false;
                toggles[2].startsActive = false;
                toggles[3].startsActive = false;
                ChangeTab(inventories[0], "Enhancement");
                break;
            case TabType.Craft:
                toggles[0].startsActive = false;
                toggles[1].startsActive = true;
                toggles[2].startsActive = false;
                toggles[3].startsActive = false;
                ChangeTab(inventories[1], "Craft");
                break;
            case TabType.Equipment:
                toggles[0].startsActive = false;
                toggles[1].startsActive = false;
                toggles[2].startsActive = true;
                toggles[3].startsActive = false;
                ChangeTab(inventories[2], "Equipment");
                break;
            case TabType.Extract:
                toggles[0].startsActive = false;
                toggles[1].startsActive = false;
                toggles[2].startsActive = false;
                toggles[3].startsActive = true;
                ChangeTab(inventories[3], "Extract");
                break;
        }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws on a name that is not a TabType member.
    /// </summary>
    public void ChangeTab(GameObject inventoryObject, string tabName)
    {
        if (tabType == (TabType)Enum.Parse(typeof(TabType), tabName))
            return;
        tabType = (TabType)Enum.Parse(typeof(TabType), tabName);
        SetTitleImage(tabType, tabName);
        // The materialInventoryItems check keeps Init from running on a panel that has not been
        // set up yet.
        if (tabType == TabType.Enhancement)
        {
            // From this scene's Awake the panel may not have woken yet (its Awake makes the
            // material list); its own OnEnable runs Init then.
            if (accessoryEnhancement.materialInventoryItems != null)
                accessoryEnhancement.Init();
        }
        else
        {
            var inventory = inventoryObject.GetComponent<BaseInventory>();
            inventory.isMultiSelect = false;
            inventory.ChangeHeaderDescription(inventory.descriptionKey);
            // Every time the extract tab opens it runs these steps in order: set extract mode,
            // drop items that no longer exist, refresh, sort, then recount.
            if (tabType == TabType.Extract)
            {
                inventory.GetComponent<AccessoryInventory>().isExtractMode = true;
                inventory.GetComponent<AccessoryInventory>().DeleteNotExistItem();
                inventory.GetComponent<AccessoryInventory>().RefreshInventory();
                inventory.GetComponent<AccessoryInventory>().SortInventory();
                inventory.GetComponent<AccessoryInventory>().CountItems();
            }
            else if (tabType == TabType.Equipment)
            {
                inventory.GetComponent<WarriorInventory>().SortInventory();
            }
        }

        //탭 변경시 튜토리얼 갱신 적용
        if (PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", 0) < 255)
        {
            SelectionTutorialManager.Instance.CheckFlagState(gameObject, inventoryObject);
        }
    }

    /// <summary>
    /// Hides every tab toggle except index 0, which is enhancement. EnableOtherTabs shows them
    /// again.
    /// </summary>
    public void DisableOtherTabs()
    {
        for(int i = 1; i < toggles.Length; i++)
        {
            toggles[i].gameObject.SetActive(false);
        }
    }

    public void EnableOtherTabs()
    {
        for(int i = 1; i < toggles.Length; i++)
        {
            toggles[i].gameObject.SetActive(true);
        }
    }

    public void SetTitleImage(TabType tabType, string tabName)
    {
        // Each child of titleImageMultiple stays active only if its object name equals tabName,
        // ignoring case. For example, the child "extract" is shown for the "Extract" tab.
        for (int i = 0; i < titleImageMultiple.transform.childCount; i++)
        {
            titleImageMultiple.transform.GetChild(i).gameObject.SetActive(string.Compare(tabName, titleImageMultiple.transform.GetChild(i).name, true) == 0);
        }
        // Equipment is the only tab that shows the single title image. The other three show the
        // multiple-image group.
        switch (tabType)
        {
            case TabType.Enhancement:
                titleImageSingle.SetActive(false);
                titleImageMultiple.SetActive(true);
                break;
            case TabType.Craft:
                titleImageSingle.SetActive(false);
                titleImageMultiple.SetActive(true);
                break;
            case TabType.Equipment:
                titleImageSingle.SetActive(true);
                titleImageMultiple.SetActive(false);
                break;
            case TabType.Extract:
                titleImageSingle.SetActive(false);
                titleImageMultiple.SetActive(true);
                break;
        }
    }
}
