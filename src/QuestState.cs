/// <summary>
/// Numbers quest kinds 0 to 5; main is an alias assigned from story, so both equal 0.
/// </summary>
public enum QuestState
{
	story = 0 ,
	main = story,
	collect = 1,
	weekly = 2,
	another = 3,
	limited = 4,
	time = 5
}
