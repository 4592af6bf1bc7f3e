/*
 * Payload for BackgroundCreate events, passed to BackgroundController.Create by StoryCall.
 */
namespace Shield.Story
{
	public class BackgroundCreate : AutoProcess
	{
		public string backgroundName;

		public string appearanceMethod;
	}
}
