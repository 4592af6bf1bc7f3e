using System;
using Shield.EnumSet;
using Shield.GiftBox;

/// <summary>
/// What every gift box entry carries. Field names are the JSON keys of the server's gifts.
/// </summary>
public class BaseGift
{
    public string giftId = string.Empty;
    public string type = string.Empty;
    public string templateId = string.Empty;
    public string potionSize = string.Empty;
    public int amount;
    public string message = string.Empty;

    public GiftType Type
    {
        get { return ParseOrDefault<GiftType>(type); }
    }

    public PotionType PotionSize
    {
        get { return ParseOrDefault<PotionType>(potionSize); }
    }

    private static T ParseOrDefault<T>(string value) where T : struct
    {
        T result;
        if (string.IsNullOrEmpty(value) || !Enum.TryParse<T>(value, true, out result))
        {
            return default(T);
        }
        return result;
    }
}
