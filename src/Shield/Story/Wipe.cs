namespace Shield.Story
{
    /// <summary>
    /// In covers the screen, Out uncovers it.
    /// </summary>
    public enum Wipe
    {
        In,
        Out
    }
}
