namespace Shield.Story
{
	/// <summary>
	/// Payload for TalkBox events: speaker position and localized text for TalkBoxController.
	/// </summary>
	public class TalkBox : AutoProcess
	{
		public string position;

		public Context context;
	}
}
