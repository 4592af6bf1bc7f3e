namespace Shield.GiftBox
{
    /// <summary>
    /// Which list a gift box panel shows: the pending gifts or the history of received ones.
    /// </summary>
    public enum BoxType
    {
        GiftList,
        History,
    }
}
