/*
 * Payload for BlackOutEffect events, passed to BlackOutController.Create by StoryCall.
 */
namespace Shield.Story
{
	public class BlackOutEffect : AutoProcess
	{
		public string wipe;

		public string effectDirection;
	}
}
