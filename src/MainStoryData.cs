/// <summary>
/// Extends StoryData with a part index and an array of optional chapter strings.
/// </summary>
public class MainStoryData : StoryData
{
    public int partIndex;
    public string[] optionalChapters;
}
