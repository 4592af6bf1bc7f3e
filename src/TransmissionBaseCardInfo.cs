/*
 * Shows the base card chosen for a transmission: its localized display name, looked up from the
 * character table by templateId, and its awaken count. Both labels are blanked when no item is
 * given or its templateId is empty.
 */
using UnityEngine;

public class TransmissionBaseCardInfo : MonoBehaviour {
    public UILabel name;
    public UILabel transmissionAmount;

    public void SetBaseCardInformation(CharacterInventoryItem item = null)
    {
        if(item == null || string.IsNullOrEmpty(item.templateId))
        {
            SetDefaultValues();
        }
        else
        {
            CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(item.templateId);
            // displayName is indexed by the current language code taken as an int.
            name.text = data.displayName[Locale.GetCurrentLanguageCodeint()];
            transmissionAmount.text = item.awakenCount.ToString();
        }

    }

    private void SetDefaultValues()
    {
        name.text = string.Empty;
        transmissionAmount.text = string.Empty;
    }

}
