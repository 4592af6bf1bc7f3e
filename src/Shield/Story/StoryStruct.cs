/*
 * Holds part, chapter and episode; GetStoryId zero-pads each, so 1, 2, 3 gives "010203".
 */
namespace Shield.Story
{
	public class StoryStruct
	{
		public int part;

		public int chapter;

		public int episode;

		public StoryStruct(int part, int chapter, int episode)
		{
			this.part = part;
			this.chapter = chapter;
			this.episode = episode;
		}

		public string GetStoryId()
		{
			return part.ToString("D2") + chapter.ToString("D2") + episode.ToString("D2");
		}
	}
}
