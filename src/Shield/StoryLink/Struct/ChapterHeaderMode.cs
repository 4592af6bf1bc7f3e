namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// How an event chapter's header shows: with its number when the part lists several chapters
    /// (two), or as a single quest (one).
    /// </summary>
    public enum ChapterHeaderMode
    {
        independent,
        Sequence,
        one = independent,
        two = Sequence
    }
}
