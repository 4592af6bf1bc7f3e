/*
 * Shows a sale popup for the cells picked in an inventory, then sends the sale to the server.
 * SetSellInfo copies each selected cell into a grid that cannot be clicked and totals the sell
 * price. It shows a localized price message and picks the starting mode. If IsExistOverSRGrade
 * reports a high-grade item, the first ButtonSell press only swaps the warning for the price
 * message, and a second press sells. Otherwise one press sells. SetSellInfo must run before
 * ButtonSell, because it fills sellList, inventoryType and mode. After the server answers, the
 * optional SellMethod callback runs and then the popup closes.
 */
using System.Linq;

using UnityEngine;

using Shield.Inventory;

public class SellPopup : DialogConfirm
{
    [SerializeField] private GameObject confirmMessage;
    [SerializeField] private GameObject sellMessage;
    [SerializeField] private UIGrid grid;

    /// <summary>
    /// These are the original cells from the selector, not the preview copies. Their names and
    /// element data are read again when pricing and when selling.
    /// </summary>
    private System.Collections.Generic.List<GameObject> sellList;

    private enum SellMode
    {
        Confirm,
        Sell,
    }

    public delegate void SellAccessoryEquipDelegate();

    /// <summary>
    /// Set in SetSellInfo. ConfirmSell moves it from Confirm to Sell, so a high-grade sale takes
    /// two button presses.
    /// </summary>
    private SellMode mode;
    /// <summary>
    /// Optional. It is called inside each server callback just before Close, so it runs only after
    /// the sale request has completed.
    /// </summary>
    public SellAccessoryEquipDelegate SellMethod;

    private InventoryType inventoryType;
    public void SetSellInfo(InventoryType inventoryType, ItemSelector itemSelector, SellAccessoryEquipDelegate Method = null)
    {
        this.inventoryType = inventoryType;
        this.SellMethod = Method;
        sellList = itemSelector.GetSelectedObjectList();

        switch (inventoryType)
        {
            case InventoryType.Character:
                foreach (var origin in sellList)
                {
                    // Each preview cell is a fresh item template under the grid. Its collider is
                    // turned off so the preview cannot be clicked or selected.
                    var cell = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
                    cell.GetComponent<BoxCollider>().enabled = false;
                    var element = cell.AddComponent<CharacterElement>();
                    element.Factory(cell.GetComponent<BaseElement>());
                    // The template's BaseElement is handed to Factory first, because
                    // DestroyImmediate removes it at once and it cannot be read afterwards.
                    DestroyImmediate(cell.GetComponent<BaseElement>());
                    element.SetData(origin.GetComponent<CharacterElement>().character);
                }
                break;
            case InventoryType.Accessory:
                foreach(var origin in sellList)
                {
                    var cell = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
                    cell.GetComponent<BoxCollider>().enabled = false;
                    var element = cell.AddComponent<AccessoryElement>();
                    element.Factory(cell.GetComponent<BaseElement>());
                    DestroyImmediate(cell.GetComponent<BaseElement>());
                    element.SetData(origin.GetComponent<AccessoryElement>().accessory);
                }
                break;
            case InventoryType.Material:
                foreach(var origin  in sellList)
                {
                    var cell = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
                    cell.GetComponent<BoxCollider>().enabled = false;
                    var element = cell.AddComponent<MaterialItemElement>();
                    element.Factory(cell.GetComponent<BaseElement>());
                    DestroyImmediate(cell.GetComponent<BaseElement>());
                    // The count is parsed from the original cell's label text, so the preview
                    // shows the same per-cell amount.
                    element.SetData(origin.GetComponent<MaterialItemElement>().material, int.Parse(origin.GetComponent<MaterialItemElement>().countLabel.text));
                }
                break;
        }
        grid.Reposition();

        // The high-grade warning is shown first. In that case sellMessage stays hidden until
        // ConfirmSell, although its text is still set below.
        if (itemSelector.IsExistOverSRGrade())
        {
            mode = SellMode.Confirm;
            confirmMessage.SetActive(true);
            SetConfirmMessage();
        }
        else
        {
            mode = SellMode.Sell;
            sellMessage.SetActive(true);
        }

        // The price message is filled in both modes, so it is ready when the confirmation step
        // reveals it.
        var totalPrice = CalculatePrice();

        SetSellMessage(totalPrice);
    }

    public void ButtonSell()
    {
        switch (mode)
        {
            case SellMode.Confirm:
                ConfirmSell();
                break;
            case SellMode.Sell:
                Sell();
                break;
        }
    }

    private void ConfirmSell()
    {
        confirmMessage.SetActive(false);
        sellMessage.SetActive(true);
        mode = SellMode.Sell;
    }

    private void Sell()
    {
        // For characters and accessories the cell GameObject names are sent to the server as
        // identifiers of the items to sell.
        var targetList = sellList.Select(it => it.name).ToList();

        switch (inventoryType)
        {
            case InventoryType.Character:
                // The response r is not inspected. The callback always runs SellMethod, if set,
                // and then closes the popup.
                CServer.Instance.Character.SellCharacter(targetList, r =>
                {
                    if (SellMethod != null)
                        SellMethod();

                    Close();
                });
                break;
            case InventoryType.Accessory:
                CServer.Instance.Accessory.SellAccessory(targetList, r =>
                {
                    if (SellMethod != null)
                        SellMethod();

                    Close();
                });
                break;
            case InventoryType.Material:
                // Each material cell becomes its own entry, with item id, template id and the
                // count parsed from its label. A material shown as several stacks is therefore
                // sent as several entries.
                var itemList = new System.Collections.Generic.List<MaterialInventoryItem>();
                foreach (var item in sellList)
                {
                    MaterialInventoryItem materialItem = new MaterialInventoryItem(
                            item.GetComponent<MaterialItemElement>().material.itemId,
                            item.GetComponent<MaterialItemElement>().material.templateId,
                            int.Parse(item.GetComponent<MaterialItemElement>().countLabel.text));
                    itemList.Add(materialItem);
                }
                CServer.Instance.Item.SellItem(itemList, r =>
                {
                    if (SellMethod != null)
                        SellMethod();

                    Close();
                });
                break;
        }
    }

    private void SetConfirmMessage()
    {
        var key = string.Empty;

        switch (inventoryType)
        {
            case InventoryType.Character:
                key = "CharacterHighGradeSellCheck";
                break;
            case InventoryType.Accessory:
                key = "AccessoryHighGradeSellCheck";
                break;
            case InventoryType.Material:
                key = "ItemHighGradeSellCheck";
                break;
        }

        // Only the localization key is swapped here; the message object itself was activated in
        // SetSellInfo.
        confirmMessage.GetComponent<RecursiveLocalize>().key = key;
    }
    /// <summary>
    /// Sums one sell price per selected cell. Characters are priced with their level, accessories
    /// by data alone, and materials with the count read from the label. For example, two material
    /// cells labelled 999 and 1 give two GetSellPrice calls, and their results are added.
    /// </summary>
    private int CalculatePrice()
    {
        int totalPrice = 0;

        switch (inventoryType)
        {
            case InventoryType.Character:
                foreach(var origin in sellList)
                {
                    totalPrice += ItemPriceCalculator.GetSellPrice(origin.GetComponent<CharacterElement>().characterData, origin.GetComponent<CharacterElement>().character.level);
                }
                break;
            case InventoryType.Accessory:
                {
                    foreach (var origin in sellList)
                    {
                        totalPrice += ItemPriceCalculator.GetSellPrice(origin.GetComponent<AccessoryElement>().accessoryData);
                    }
                }
                break;
            case InventoryType.Material:
                {
                    foreach (var origin in sellList)
                    {
                        totalPrice += ItemPriceCalculator.GetSellPrice(origin.GetComponent<MaterialItemElement>().materialData, int.Parse(origin.GetComponent<MaterialItemElement>().countLabel.text));
                    }
                }
                break;
        }
        return totalPrice;
    }

    private void SetSellMessage(int totalPrice)
    {
        string key = string.Empty;

        switch (inventoryType)
        {
            case InventoryType.Character:
                key = "CharacterSellCheck";
                break;
            case InventoryType.Accessory:
                key = "AccessorySellCheck";
                break;
            case InventoryType.Material:
                key = "ItemSellCheck";
                break;
        }

        // The localized template is fetched first so its "^value" placeholder can be filled. For a
        // total of 1500, "^value" becomes "1500".
        string message = Localization.Get(key);

        if (message.Contains("^value"))
            message = message.Replace("^value", totalPrice.ToString());

        // The finished text, not the original key, is assigned as the key here.
        sellMessage.GetComponent<RecursiveLocalize>().key = message;
    }
}
