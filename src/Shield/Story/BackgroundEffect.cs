/*
 * Payload for BackgroundEffect events, passed to BackgroundController.Effect by StoryCall.
 */
namespace Shield.Story
{
	public class BackgroundEffect : AutoProcess
	{
		public string effect;
	}
}
