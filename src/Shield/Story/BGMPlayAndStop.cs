/*
 * Payload for BGMPlayAndStop events, handed to SoundController.BGMPlay by StoryCall.
 */
namespace Shield.Story
{
	public class BGMPlayAndStop : AutoProcess
	{
		public string bgmName;

		public bool playCheck;
	}
}
