using UnityEngine;

/// <summary>
/// An accessory's details. Detail: shows it, and for an owned accessory lets the player toggle
/// its protection; both buttons close. Extract: the OK button goes on to the extract popup.
/// </summary>
public class ItemDetailPopup : DialogConfirm
{
    public enum PopupType
    {
        Detail,
        Extract
    }

    [SerializeField] private AccessoryInfo accessoryInfo;
    [SerializeField] private GameObject protectButton;
    [SerializeField] private GameObject protectMark;

    public PopupType popupType { get; private set; }
    private AccessoryInventoryItem accessory;

    public void SetData(AccessoryInventoryItem accessory, PopupType type)
    {
        this.accessory = accessory;
        popupType = type;
        if (accessoryInfo != null)
        {
            accessoryInfo.SetData(accessory);
        }
        ShowButtons(true);
    }

    public void SetData(AccessoryData accessoryData, PopupType type)
    {
        accessory = null;
        popupType = type;
        if (accessoryInfo != null)
        {
            accessoryInfo.SetData(accessoryData);
        }
        ShowButtons(false);
    }

    private void ShowButtons(bool owned)
    {
        if (protectButton != null)
        {
            protectButton.SetActive(owned && popupType == PopupType.Detail);
        }
        if (protectMark != null)
        {
            protectMark.SetActive(owned && accessory.isProtect);
        }
        if (okButtonLabel != null && popupType == PopupType.Extract)
        {
            okButtonLabel.key = "Extract";
        }
    }

    /// <summary>Toggles the accessory's protection on the server, then in the view.</summary>
    public void OnProtectButton()
    {
        if (accessory == null)
        {
            return;
        }
        bool protect = !accessory.isProtect;
        CServer.Instance.Inventory.SetProtect(Shield.Inventory.InventoryType.Accessory, accessory.accessoryId, protect, r =>
        {
            accessory.isProtect = protect;
            if (protectMark != null)
            {
                protectMark.SetActive(protect);
            }
        });
    }
}
