/*
 * Shows one of two chapter header styles. All three parts are hidden first, then Sequence shows
 * the chapter number and divider and independent shows the quest label; any other mode leaves the
 * header empty.
 */
using UnityEngine;

namespace Shield.StoryLink.Struct
{
	public class SetChapterHeader : MonoBehaviour {
		[SerializeField] UILabel chapterNumber;
		[SerializeField] GameObject chapterDivision;
		[SerializeField] GameObject QuestLabel;
		
		public void SetHeader(Chapter chapter, ChapterHeaderMode chapterHeaderMode){
			chapterNumber.gameObject.SetActive(false);
			chapterDivision.SetActive(false);
			QuestLabel.SetActive(false);
			switch (chapterHeaderMode){
			case ChapterHeaderMode.Sequence:
				chapterNumber.gameObject.SetActive(true);
				// Weekly parts show the weekday named by chapterIndex instead of the number, so 3
				// reads Wednesday.
				chapterNumber.text = chapter.parent.questState != QuestState.weekly ? chapter.chapterIndex.ToString() : ((System.DayOfWeek)chapter.chapterIndex).ToString();
				chapterDivision.SetActive(true);
				break;
			case ChapterHeaderMode.independent:
				QuestLabel.SetActive(true);
				break;
			}
		}		
	}

}
