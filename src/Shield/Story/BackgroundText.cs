/*
 * Payload for BackgroundText events; its Context goes to BackgroundController.TextPrint.
 */
namespace Shield.Story
{
	public class BackgroundText : AutoProcess
	{
		public Context context;
	}
}
