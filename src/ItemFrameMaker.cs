/*
 * Every SetFrame overload resolves a template through TableManager and ends in Draw and SetText.
 * Draw activates the tile, loads the icon through ObjectLoader and names the frame sprite after
 * the rank. The inventory-item overloads call the table-data overloads first and then overwrite
 * the text with the level or the count.
 */
using UnityEngine;
using Shield.GiftBox;
using Shield.Achievement;

/// <summary>
/// Draws one item tile: the icon of a character, accessory, material or reward, the rank frame,
/// and a text under it (level, count or the value of the current sort).
/// </summary>
public class ItemFrameMaker : MonoBehaviour
{
    public UI2DSprite icon;
    public UISprite frame;
    public UILabel textLabel;

    /// <summary>
    /// Only the character overload sets this. Every other overload leaves the value from an earlier
    /// call.
    /// </summary>
    public CharacterInventoryItem character { get; private set; }

    public void SetFrame(CharacterInventoryItem character, Shield.Inventory.BaseInventory.Sort sort)
    {
        this.character = character;
        // When the template is missing, the icon and frame stay unchanged and the tile is not
        // activated, but the level text is still written.
        CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(character.templateId);
        if (data != null)
        {
            Draw("Image/Illustration/FaceIcon/" + data.characterImage + "F", data.rank);
        }
        SetText("Lv." + character.level);
    }

    public void SetFrame(AccessoryInventoryItem accessory, Shield.Inventory.BaseInventory.Sort sort)
    {
        AccessoryData data = TableManager.Instance.GetDataByKey<AccessoryData>(accessory.templateId);
        if (data != null)
        {
            // The data overload clears the text, and the next line writes the level, so this order
            // matters.
            SetFrame(data, sort);
        }
        SetText("Lv." + accessory.level);
    }

    public void SetFrame(AccessoryData accessoryData, Shield.Inventory.BaseInventory.Sort sort)
    {
        Draw("Image/Accessory/" + accessoryData.templateId, accessoryData.rank);
        SetText(string.Empty);
    }

    public void SetFrame(MaterialInventoryItem material, Shield.Inventory.BaseInventory.Sort sort)
    {
        MaterialItemData data = TableManager.Instance.GetDataByKey<MaterialItemData>(material.templateId);
        if (data != null)
        {
            SetFrame(data, sort);
        }
        SetText(material.count.ToString());
    }

    public void SetFrame(MaterialItemData materialData, Shield.Inventory.BaseInventory.Sort sort)
    {
        Draw("Image/MaterialItem/" + materialData.templateId, materialData.rank);
        SetText(string.Empty);
    }

    public void SetFrame(BaseGift gift)
    {
        SetReward(gift.type, gift.templateId, gift.amount);
    }

    public void SetFrame(AchievementTableData achievement)
    {
        SetReward(achievement.rewardType, achievement.rewardTemplateId, achievement.rewardAmount);
    }

    /// <summary>
    /// A reward by its type text (a GiftType name, any case): templates get their icon, the rest
    /// the currency icon with the amount.
    /// </summary>
    private void SetReward(string type, string templateId, int amount)
    {
        // Lowercased so "Character" and "CHARACTER" match alike. A null type becomes an empty key
        // and falls through to the generic icon.
        string key = type == null ? string.Empty : type.ToLowerInvariant();
        if (key == "character")
        {
            CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(templateId);
            if (data != null)
            {
                Draw("Image/Illustration/FaceIcon/" + data.characterImage + "F", data.rank);
            }
        }
        else if (key == "accessory")
        {
            AccessoryData data = TableManager.Instance.GetDataByKey<AccessoryData>(templateId);
            // A missing accessory or material template still draws the icon by id with an UNKNOWN
            // frame. A missing character draws nothing.
            Draw("Image/Accessory/" + templateId, data != null ? data.rank : CharacterData.CardRank.UNKNOWN);
        }
        else if (key == "item" || key == "materialitem")
        {
            MaterialItemData data = TableManager.Instance.GetDataByKey<MaterialItemData>(templateId);
            Draw("Image/MaterialItem/" + templateId, data != null ? data.rank : CharacterData.CardRank.UNKNOWN);
        }
        else
        {
            // The type text is used as given, not lowercased. A null type yields the path
            // "Image/icon_".
            Draw("Image/icon_" + type, CharacterData.CardRank.UNKNOWN);
        }
        // An amount of 1 or less shows no text, while 5 shows "x5".
        SetText(amount > 1 ? "x" + amount : string.Empty);
    }

    private void Draw(string iconPath, CharacterData.CardRank rank)
    {
        gameObject.SetActive(true);
        if (icon != null)
        {
            // If the loaded object is not a Sprite, the cast gives null and the icon is cleared.
            icon.sprite2D = ObjectLoader.Load(iconPath) as Sprite;
        }
        if (frame != null)
        {
            // The sprite name comes from the enum name, so UNKNOWN gives "frame_UNKNOWN".
            frame.spriteName = "frame_" + rank.ToString();
        }
    }

    private void SetText(string text)
    {
        if (textLabel != null)
        {
            textLabel.text = text;
        }
    }
}
