/*
 * Payload for BackgroundDestroy events, passed to BackgroundController.Destroy by StoryCall.
 */
namespace Shield.Story
{
	public class BackgroundDestroy : AutoProcess
	{
		public string appearanceMethod;
	}
}
