namespace Shield.EnumSet
{
    /// <summary>
    /// Potion sizes, as named by the potionSize text of rewards and gifts.
    /// </summary>
    public enum PotionType
    {
        LargePotion,
        MidPotion,
        SmallPotion
    }
}
