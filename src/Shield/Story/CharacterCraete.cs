/*
 * Payload for CharacterCreate events; StoryCall passes it to CharacterController.Create as is.
 */
namespace Shield.Story
{
	public class CharacterCraete : AutoProcess
	{
		public string templateId;

		public string position;

		public bool flip;

		public bool nameViewer;

		public string appearanceMethod;

		public string characterImageSize;
	}
}
