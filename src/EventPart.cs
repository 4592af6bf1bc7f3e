/*
 * List entry for an event part. It stores the part for BasePart users and shows its open period
 * and banner. The banner is picked the same way as in EventChapterThumbnail, with the weekday
 * daily banner used when the title is WeeklyStory.
 */
using UnityEngine;
using Shield.StoryLink.Struct;

public class EventPart : BasePart {
	#region exported to inspector
	[SerializeField]
	UILabel duringDate;
	[SerializeField]
	UI2DSprite imageSprite;
	#endregion

	#region method
	public void Init(Shield.StoryLink.Struct.Part part)
	{  
		string fileName = "Image/SelectMission/Event/" + part.ImagePath + "/movie";

		if(string.Compare(part.title,"WeeklyStory",true) == 0)
		{
			fileName = "Image/SelectMission/DailyEvent/banner_" + System.DateTime.Now.DayOfWeek.ToString() + "/thumbnail";
		}

		this.part = part;
		duringDate.text = part.eventOpenData.startDate.ToString("yyyy/MM/dd HH:mm") + " ~ " + part.eventOpenData.endDate.ToString("yyyy/MM/dd HH:mm");
		imageSprite.sprite2D = ObjectLoader.Load(fileName, true) as Sprite;
	}
	#endregion
}
