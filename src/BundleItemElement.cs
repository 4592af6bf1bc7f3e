/*
 * Shows one bundle reward as a localized name label and an icon. SetData branches on the reward
 * type. Character, accessory and material rewards look up their table row by template id to get
 * the name and build the icon path. Currency and potion rewards use a localization key and a fixed
 * icon path instead. Each branch also picks the icon height, then the amount is appended to the
 * name and the sprite is loaded and sized last. The two potion helpers map a potion size to a
 * localization key and to one of three image paths.
 */
using Shield.Dialog;
using Shield.EnumSet;
using Shield;
using UnityEngine;


public class BundleItemElement : MonoBehaviour
{

    #region Unity
    public UILabel title;
    public UI2DSprite iconIamge;
    #endregion

    #region Private
    /// <summary>
    /// Hold the table row last looked up by SetData; each field is written only by its own reward
    /// branch.
    /// </summary>
    CharacterData characterData;
    AccessoryData accessoryData;
    MaterialItemData materialItemData;
    #endregion

    #region Public Method
    public void SetData(RewardData item)
    {
        string imagePath = string.Empty;
        string itemName = string.Empty;
        // Default height for character, accessory and material icons; the other branches override
        // it, for example 110 for gold and 143 for raid points.
        int imageHeight = 164;

        // A reward type with no case leaves the name and path empty, so the label shows only the
        // amount suffix, if any.
        switch (item.rewardType)
        {
            case CommonRewardType.Character:
                characterData = TableManager.Instance.GetDataByKey<CharacterData>(item.templateId);
                // The current language code, as an int, indexes the row's displayName array.
                itemName = characterData.displayName[Locale.GetCurrentLanguageCodeint()];
                imagePath = "Image/Illustration/FaceIcon/" + characterData.characterImage + "F";
                break;
            case CommonRewardType.Accessory:
                accessoryData = TableManager.Instance.GetDataByKey<AccessoryData>(item.templateId);
                itemName = accessoryData.displayName[Locale.GetCurrentLanguageCodeint()];
                imagePath = "Image/Accessory/" + item.templateId;
                break;
            case CommonRewardType.Item:
                materialItemData = TableManager.Instance.GetDataByKey<MaterialItemData>(item.templateId);
                itemName = materialItemData.displayName[Locale.GetCurrentLanguageCodeint()];
                imagePath = "Image/MaterialItem/" + item.templateId;
                break;
            case CommonRewardType.GachaPoint:
                itemName = Localization.Get("GACHAPOINT");
                // The icon path comes from the reward's type string, not a template id.
                imagePath = "Image/Icon_" + item.type;
                imageHeight = 110;
                break;
            case CommonRewardType.FreeStone:
                itemName = Localization.Get("FREESTONE");
                imagePath = "Image/Icon_" + item.type;
                imageHeight = 110;
                break;
            case CommonRewardType.RaidPoint:
                itemName = Localization.Get("RAIDPOINT");
                imagePath = "Image/Icon_" + item.type;
                imageHeight = 143;
                break;
            case CommonRewardType.Gold:
                itemName = Localization.Get("GOLD");
                imagePath = "Image/Icon_" + item.type;
                imageHeight = 110;
                break;
            case CommonRewardType.APPotion:
                itemName = Localization.Get(GetPositionName(item.PotionSize, "AP"));
                imagePath = GetPositionImagePath(item.PotionSize, "Image/APpotionLarge", "Image/APpotionMid", "Image/APpotionSmall");
                imageHeight = 150;
                break;
            case CommonRewardType.BPPotion:
                itemName = Localization.Get(GetPositionName(item.PotionSize, "BP"));
                imagePath = GetPositionImagePath(item.PotionSize, "Image/BPpotionLarge", "Image/BPpotionMid", "Image/BPpotionSmall");
                imageHeight = 150;
                break;            
        }

        // A zero or negative amount shows the bare name; an amount of 500 gold gives the gold text
        // followed by " x 500".
        if (item.amount > 0)
        {
            itemName = itemName + " x " + item.amount.ToString();
        }

        title.text = itemName;

        iconIamge.sprite2D = ObjectLoader.Load(imagePath) as Sprite;
        // The height is set before MakeDimensionsOnHeight, so that call works from the height this
        // branch chose.
        iconIamge.height = imageHeight;
        DimensionsTool.MakeDimensionsOnHeight(iconIamge);
    }

    /// <summary>
    /// Builds the localization key from the prefix and the size, e.g. "AP" with LargePotion gives
    /// "APPotionLarge"; an unlisted size returns an empty string.
    /// </summary>
    string GetPositionName(PotionType potionType, string potionName)
    {
        string path = string.Empty;

        switch (potionType)
        {
            case PotionType.LargePotion:
                path = potionName + "PotionLarge";
                break;

            case PotionType.MidPotion:
                path = potionName + "PotionMid";
                break;

            case PotionType.SmallPotion:
                path = potionName + "PotionSmall";
                break;
        }

        return path;
    }

    /// <summary>
    /// Returns the argument matching the size; an unlisted size returns an empty string.
    /// </summary>
    string GetPositionImagePath(PotionType potionType, string largeImage, string midImage, string smallImage)
    {
        string path = string.Empty;

        switch (potionType)
        {
            case PotionType.LargePotion:
                path = largeImage;
                break;

            case PotionType.MidPotion:
                path = midImage;
                break;

            case PotionType.SmallPotion:
                path = smallImage;
                break;
        }

        return path;
    }
    #endregion
}
