/*
 * Payload for CharacterEffect events, passed to CharacterController.Effect by StoryCall.
 */
namespace Shield.Story
{
	public class CharacterEffect : AutoProcess
	{
		public string effect;

		public string position;
	}
}
