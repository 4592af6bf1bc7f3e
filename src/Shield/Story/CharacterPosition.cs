namespace Shield.Story
{
    /// <summary>
    /// A character slot of the story screen.
    /// </summary>
    public enum CharacterPosition
    {
        Left,
        Center,
        Right
    }
}
