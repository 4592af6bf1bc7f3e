/// <summary>
/// Gold paid for selling an item: 100 per character level, 50 per accessory, 10 per material.
/// </summary>
public static class ItemPriceCalculator
{
    public static int GetSellPrice(CharacterData characterData, int level)
    {
        return 100 * level;
    }

    public static int GetSellPrice(AccessoryData accessoryData)
    {
        return 50;
    }

    public static int GetSellPrice(MaterialItemData materialData, int count)
    {
        return 10 * count;
    }
}
