public class SubStoryData : StoryData
{
    /// <summary>
    /// The main part that must be cleared first.
    /// </summary>
    public int needClear;
    public string[] optionalChapters;
}
