/*
 * Extends the deck summary with a cost readout: the account's cost limit, and the sum of
 * characterCost over every filled card frame, each looked up by template id in the character
 * table.
 */
using UnityEngine;

public class DeckEditInfo : DeckInfo
{
    public UILabel currentCostValue;
    public UILabel MaxCostValue;

    public void RefreshCostValue()
    {
        MaxCostValue.text = AccountManager.Instance.Account.cost.ToString();
        int value = 0;
        foreach (MainCardFrame cardFrame in cardFrames)
        {
            // Frames that are null, hold no character or have an empty template id add nothing to
            // the total.
            if (cardFrame != null && cardFrame.characterInfo != null && !string.IsNullOrEmpty(cardFrame.characterInfo.templateId))
            {
                CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(cardFrame.characterInfo.templateId.ToString());
                value += characterData.characterCost;
            }
        }
        currentCostValue.text = value.ToString();
    }
}
