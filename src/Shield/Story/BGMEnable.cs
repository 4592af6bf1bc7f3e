/*
 * Story event data carrying only an enable flag beyond autoProcess.
 */
namespace Shield.Story
{
	public class BGMEnable : AutoProcess
	{
		public bool enable;
	}
}
