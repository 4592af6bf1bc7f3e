/*
 * One line's text per language; TalkBoxController picks one from Localization.language.
 */
namespace Shield.Story
{
	public class Context
	{
		public string korea;

		public string english;

		public string japan;
	}
}
