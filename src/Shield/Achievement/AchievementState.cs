namespace Shield.Achievement
{
    /// <summary>
    /// State of one achievement category (tab). Progress is the scene's name for None: rewards are
    /// still to be received, and the list checks its elements for newly cleared ones.
    /// </summary>
    public enum AchievementState
    {
        None,
        Progress = None,
        Completed,
        Locked,
    }
}
