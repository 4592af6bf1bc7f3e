namespace Shield.Gacha
{
    /// <summary>
    /// The kind of draw. The first three are the summon screen's tabs, in the order of its lists
    /// (GachaUI indexes by the value); Credit is the timed draw's effect.
    /// </summary>
    public enum GachaMode
    {
        Premium,
        Time,
        Normal,
        Credit,
    }
}
