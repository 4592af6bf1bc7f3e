namespace Shield.Story
{
    /// <summary>
    /// Which script of an episode plays: the opening before the battle, the ending after it, or
    /// none (raid battles).
    /// </summary>
    public enum StoryModeState
    {
        None,
        OP,
        ED
    }
}
