/// <summary>
/// A story part's table row (key: storyId); each chapter id names a file in data/ChapterTables.
/// </summary>
public abstract class StoryData : IDataStruct
{
    public string storyId;
    public string title;
    public string backgroundImage;
    public string description;
    public string[] chapters;

    public override string GetKey()
    {
        return storyId;
    }
}
