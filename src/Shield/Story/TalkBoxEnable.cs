namespace Shield.Story
{
	public class TalkBoxEnable : AutoProcess
	{
		public bool enable;
	}
}
