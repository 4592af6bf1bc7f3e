/// <summary>
/// A story entry with its event part index, image and quest state.
/// </summary>
public class EventStoryData : StoryData
{
    public int partIndex;
    public string Image;
    public QuestState questState;
}
