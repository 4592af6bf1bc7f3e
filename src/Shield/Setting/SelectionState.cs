namespace Shield.Setting
{
    /// <summary>
    /// Whether a settings button shows as the chosen one.
    /// </summary>
    public enum SelectionState
    {
        None,
        Selected
    }
}
