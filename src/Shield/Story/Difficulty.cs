namespace Shield.Story
{
    /// <summary>
    /// A mission's difficulty; the number is what the server is sent.
    /// </summary>
    public enum Difficulty
    {
        Normal,
        Hard,
        Ultimate
    }
}
