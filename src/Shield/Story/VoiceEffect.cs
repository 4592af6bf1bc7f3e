namespace Shield.Story
{
	public class VoiceEffect : AutoProcess
	{
		public string voiceEffectName;
	}
}
