/*
 * Runs the dialog shown for a full character or accessory inventory, with three ways out:
 * Assemble, Sell and Extension. SetInventoryType must come before any button is used, because
 * every branch switches on inventoryType. Extension builds a confirmation text that shows the new
 * capacity. At the configured cap it shows a refusal alert instead; otherwise it opens a confirm
 * whose OK runs ConfirmExtension. ConfirmExtension checks the stone balance and either calls the
 * server through GoExtension or offers a stone purchase. Each button then calls Close when its own
 * flag allows it.
 */
using Shield.Inventory;
using System.Collections.Generic;
using UnityEngine;

public class DialogExtendInventory : DialogBase
{
    /// <summary>
    /// This is only compared against GetStone in ConfirmExtension; the server request itself passes
    /// no price.
    /// </summary>
    private const int EXTENSION_PRICE = 1;

    public UILocalize assemble;

    /// <summary>
    /// Only SetInventoryType sets this. A value other than Character or Accessory matches no switch
    /// case.
    /// </summary>
    private InventoryType inventoryType;

    /// <summary>
    /// Each flag decides whether its button calls Close afterwards. Close then also runs selectOK,
    /// and it destroys the dialog only when closeAfterOK is true.
    /// </summary>
    public bool closeAfterAssemble = true;
    public bool closeAfterSell = true;
    public bool closeAfterExtension = true;

    public void Assemble()
    {
        switch (this.inventoryType)
        {
            case InventoryType.Character:
                SceneManager.Instance.GoTo(SceneName.ENHANCEMENT);
                break;
            case InventoryType.Accessory:
                // With exactly one UIRoot, an AccessoryScene on it is switched to its accessory
                // toggle instead of loading a scene, and any other root leads to the extract
                // scene. With zero or several roots, nothing is opened here.
                List<UIRoot> uiRootList = UIRoot.list;

                if(uiRootList.Count == 1)
                {
                    AccessoryScene accessoryScene =
                        uiRootList[0].GetComponent<AccessoryScene>();

                    if (accessoryScene != null)
                    {
                        accessoryScene.accessoryToggle.value = true;
                    }
                    else
                    {
                        SceneManager.Instance.GoTo(SceneName.ACCESSORYEXTRACT);
                    }
                }                
                break;
        }

        if (this.closeAfterAssemble == true)
        {
            this.Close();
        }
    }

    public void Sell()
    {
        switch (this.inventoryType)
        {
            case InventoryType.Character:
                SceneManager.Instance.GoTo(SceneName.INVENTORY);
                break;
            case InventoryType.Accessory:
                SceneManager.Instance.GoTo(SceneName.INVENTORYACCESSORY);
                break;
        }

        if (this.closeAfterSell == true)
        {
            this.Close();
        }
    }

    public void Extension()
    {
        string content = null;
        switch (this.inventoryType)
        {
            case InventoryType.Character:
                content = Localization.Get("ConfirmExtendCardInventory");
                break;
            case InventoryType.Accessory:
                content = Localization.Get("ConfirmExtendAccessoryInventory");
                break;
        }

        // The "^value" placeholder becomes the current maximum plus 5. For example, a maximum of
        // 100 shows "105".
        if (content.Contains("^value"))
        {
            int inventoryCount = 0;

            switch (this.inventoryType)
            {
                case InventoryType.Character:
                    inventoryCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount + 5;
                    break;
                case InventoryType.Accessory:
                    inventoryCount = AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount + 5;
                    break;
            }

            content = content.Replace("^value", inventoryCount.ToString());
        }

        switch (this.inventoryType)
        {
            case InventoryType.Character:

                // At or above the configured cap, an untitled "CanNotExtendInventory" alert is
                // shown. Otherwise a symbol confirm opens, and its OK button calls
                // ConfirmExtension on this instance.
                if (AccountManager.Instance.Account.inventory.characterInventoryMaxCount >= Configuration.Instance.CommonConfig.limitCharacterInventoryCount)
                {
                    new Shield.Dialog.DialogTools("", "CanNotExtendInventory",
                        Shield.Dialog.DialogType.Alert);
                }
                else
                {
                    new Shield.Dialog.DialogTools("ExtendCardInventory", content,
                        Shield.Dialog.DialogType.SymbolConfirm,
                        this.ConfirmExtension);
                }

                break;
            case InventoryType.Accessory:

                if (AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount >= Configuration.Instance.CommonConfig.limitAccessoryInventoryCount)
                {
                    new Shield.Dialog.DialogTools("", "CanNotExtendInventory",
                        Shield.Dialog.DialogType.Alert);
                }
                else
                {
                    new Shield.Dialog.DialogTools("ExtendAccessoryInventory", content,
                    Shield.Dialog.DialogType.SymbolConfirm,
                    this.ConfirmExtension);
                }

                break;
        }

        if (this.closeAfterExtension == true)
        {
            this.Close();
        }
    }
    /// <summary>
    /// Runs when the player accepts the extension confirm.
    /// </summary>
    private void ConfirmExtension()
    {
        // For example, a balance of 0 is below the price of 1, so a confirm offering the shop is
        // shown instead of extending.
        if (AccountManager.Instance.Account.GetStone() >= EXTENSION_PRICE)
        {
            this.GoExtension();
        }
        else
        {
            new Shield.Dialog.DialogTools("",
                "StoneNotEnoughGoToShop",
                Shield.Dialog.DialogType.Confirm, this.OpenPurchaseStonePopup);
        }
    }
    /// <summary>
    /// When an object named "UI Root" exists, the purchase popup is opened on top of it; otherwise
    /// the shop scene is loaded.
    /// </summary>
    private void OpenPurchaseStonePopup()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot != null)
        {
            ShopScene.OpenPurchaseStonePopup(uiRoot, null);
        }
        else
        {
            SceneManager.Instance.GoTo(SceneName.SHOP);
        }
    }

    /// <summary>
    /// Stores the type, then switches the assemble button's key between "ASSEMBLE" and "Extract"
    /// and re-localizes it so the label updates at once.
    /// </summary>
    public void SetInventoryType(InventoryType inventoryType)
    {
        this.inventoryType = inventoryType;

        switch (inventoryType)
        {
            case InventoryType.Character:
                this.assemble.key = "ASSEMBLE";
                break;
            case InventoryType.Accessory:
                this.assemble.key = "Extract";
                break;
        }

        this.assemble.OnLocalize();
    }

    /// <summary>
    /// The server callback reads the inventoryType field when the response arrives and shows the
    /// matching success alert. It does not inspect the response object.
    /// </summary>
    private void GoExtension()
    {
        CServer.Instance.Inventory.ExtendInventory(this.inventoryType,
            (CResponse r) =>
            {
                switch (inventoryType)
                {
                    case InventoryType.Character:
                        new Shield.Dialog.DialogTools("ExtendCardInventory",
                            "ExtendedCardInventory", Shield.Dialog.DialogType.Alert);
                        break;
                    case InventoryType.Accessory:
                        new Shield.Dialog.DialogTools("ExtendAccessoryInventory",
                            "ExtendedAccessoryInventory", Shield.Dialog.DialogType.Alert);
                        break;
                }
            });
    }

    private void GoToShop ()
    {
        SceneManager.Instance.GoTo (SceneName.SHOP);
    }

}
