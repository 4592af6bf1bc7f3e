namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// The highest difficulty an episode was cleared at; the server's clearState number.
    /// </summary>
    public enum EpisodeClearedLevel
    {
        None,
        Normal,
        Hard,
        Ultimate
    }
}
