/*
 * Fills the event chapter detail panel. The banner image and open period are always set; for
 * collect-type parts the panel also shows the point board with the points held, the points still
 * needed and the next reward item. The reward icon is created once from the template and reused on
 * later calls.
 */
using Shield.EnumSet;
using Shield.StoryLink;
using Shield.StoryLink.Struct;
using UnityEngine;
using System;

public class EventChapterThumbnail : MonoBehaviour {
	public UILabel durationDate;
	public UI2DSprite image;

	public UI2DSprite eventPointImage;
	public GameObject presentItemImage;
	public GameObject presentParent;
	public UILabel presentItemCount;
	public UILabel currentPoint;
	public UILabel restPoint;
	public GameObject pointboard;
	/// <summary>
	/// Created from presentItemImage on the first collect-type call, then kept so later calls only
	/// move, resize and refresh it.
	/// </summary>
	private GameObject PresentImage;

	[SerializeField] private UILabel chapterDescription;

	public void SetThumbnail(Part selectedPart,GetNextEventPointReward getNextEventPointReward)
	{
		if(selectedPart.questState == QuestState.collect)
		{
			pointboard.SetActive(true);
			currentPoint.text = getNextEventPointReward.eventPoint.ToString();
			// Points still needed: with 1200 needed for the next reward and 850 held, the label
			// shows 350.
			restPoint.text = (getNextEventPointReward.nextEventPoint - getNextEventPointReward.eventPoint).ToString();
			if(PresentImage == null)
			{
				PresentImage = NGUITools.AddChild(presentParent,presentItemImage);
			}
			PresentImage.transform.localPosition = new Vector3(122f, -192f, 0);
			PresentImage.transform.localScale = new Vector3(0.45f,0.45f,0);
			PresentImage.GetComponent<ItemTemplate>().SetRewardItem(getNextEventPointReward.nextEventPointReward);
			PresentImage.GetComponent<ItemTemplate>().SetItemImageSize(173,130);
			presentItemCount.text = getNextEventPointReward.nextEventPointReward.amount.ToString();
			eventPointImage.sprite2D = ObjectLoader.Load("Image/icon_eventPoint", false) as Sprite;
			eventPointImage.height = 90;
			DimensionsTool.MakeDimensionsOnHeight(eventPointImage);
		}
		else
		{
			pointboard.SetActive(false);
		}

		// Sets the description as the localization key, then calls OnLocalize so the label shows
		// the translated text now.
		chapterDescription.GetComponent<RecursiveLocalize>().key = selectedPart.description;
		chapterDescription.GetComponent<RecursiveLocalize>().OnLocalize();

		SetThumbnailImage(selectedPart);
	}
	/// <summary>
	/// Lighter overload: it only toggles the point board and sets the image and dates. It leaves
	/// the board's contents and the description label as they were.
	/// </summary>
	public void SetThumbnail(Part selectedPart)
	{
		pointboard.SetActive(selectedPart.questState == QuestState.collect);
		SetThumbnailImage(selectedPart);
	}
	private void SetThumbnailImage(Part selectedPart)
	{
		string fileName = "Image/SelectMission/Event/" + selectedPart.ImagePath + "/movie";

		// A case-insensitive title match switches to the daily banner folder named after today's
		// weekday on the device clock, such as banner_Monday.
		if(string.Compare(selectedPart.title,"WeeklyStory",true) == 0)
		{
			fileName = "Image/SelectMission/DailyEvent/banner_" + System.DateTime.Now.DayOfWeek.ToString() + "/thumbnail";
		}

		image.sprite2D = ObjectLoader.Load(fileName, true) as Sprite;
		durationDate.text = selectedPart.eventOpenData.startDate.ToString("yyyy/MM/dd HH:mm") + " ~ " + selectedPart.eventOpenData.endDate.ToString("yyyy/MM/dd HH:mm");
		
	}
}
