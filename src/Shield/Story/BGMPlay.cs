/*
 * Story event data holding a background music name to play.
 */
namespace Shield.Story
{
	public class BGMPlay : AutoProcess
	{
		public string bgmName;
	}
}
