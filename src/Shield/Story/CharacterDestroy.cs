/*
 * Payload for CharacterDestroy events, passed to CharacterController.CharacterDestory by
 * StoryCall.
 */
namespace Shield.Story
{
	public class CharacterDestroy : AutoProcess
	{
		public string position;

		public string appearanceMethod;
	}
}
