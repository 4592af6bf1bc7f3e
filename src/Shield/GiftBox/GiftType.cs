namespace Shield.GiftBox
{
    /// <summary>
    /// What a gift holds, as named by its type text.
    /// </summary>
    public enum GiftType
    {
        character,
        accessory,
        item,
        gold,
        gachaPoint,
        cashStone,
        freeStone,
        APPotion,
        BPPotion,
        raidPoint
    }
}
