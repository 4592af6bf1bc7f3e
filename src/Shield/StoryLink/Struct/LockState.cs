namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// Whether a story part or chapter can be played yet.
    /// </summary>
    public enum LockState
    {
        Locked,
        Unlocked
    }
}
