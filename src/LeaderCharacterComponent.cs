using UnityEngine;

/// <summary>
/// A deck leader's card shown in a list (friends, account, deck): keeps the character so a tap
/// can open its detail.
/// </summary>
public class LeaderCharacterComponent : MonoBehaviour
{
    public CharacterInventoryItem characterInfo;
    [SerializeField] private ItemFrameMaker frameMaker;
    [SerializeField] private UILabel levelLabel;

    public void SetCharacterInfo(CharacterInventoryItem character)
    {
        characterInfo = character;
        if (character == null || string.IsNullOrEmpty(character.templateId))
        {
            return;
        }
        if (frameMaker != null)
        {
            frameMaker.SetFrame(character, Shield.Inventory.BaseInventory.Sort.None);
        }
        if (levelLabel != null)
        {
            levelLabel.text = "Lv." + character.level;
        }
    }
}
