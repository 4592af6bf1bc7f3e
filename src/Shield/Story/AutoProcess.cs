/*
 * Base for story event data; false makes StoryCall wait for NextEvent.
 */
namespace Shield.Story
{
	public class AutoProcess
	{
		public bool autoProcess;
	}
}
