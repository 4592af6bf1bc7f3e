/*
 * Fills a mission-part thumbnail from a Part record and fades it in or out over 0.3 seconds. The
 * image path repeats backgroundImagePath as both folder and file name, so a path of "a" loads
 * "Image/SelectMission/a/a". Only the Empty state shows the number and title sprites.
 */
using UnityEngine;
using Shield.StoryLink.Struct;

public class PartThumbnail : MonoBehaviour
{
	[SerializeField] private UI2DSprite partImage;
	[SerializeField] private UISprite partNumberSprite;
	[SerializeField] private UISprite partTitleSprite;

	public void Init(Part part)
	{
		if (part.missionState == Part.MissionState.Empty)
		{
			partImage.sprite2D = ObjectLoader.Load("Image/SelectMission/" + part.backgroundImagePath + "/" + part.backgroundImagePath, true) as Sprite;

			partNumberSprite.gameObject.SetActive(true);
			// For partIndex 3, the sprite names become "3" and "story3", and each is resized from
			// its height.
			partNumberSprite.spriteName = part.partIndex.ToString();
			DimensionsTool.MakeDimensionsOnHeight(partNumberSprite);

			partTitleSprite.gameObject.SetActive(true);
			partTitleSprite.spriteName = "story" + part.partIndex.ToString();
			DimensionsTool.MakeDimensionsOnHeight(partTitleSprite);
		}
		else
		{
			if (string.IsNullOrEmpty(part.backgroundImagePath) == false)
			{
				partImage.sprite2D = ObjectLoader.Load("Image/SelectMission/" + part.backgroundImagePath + "/" + part.backgroundImagePath, true) as Sprite;
			}
			else
			{
				// Clears any image left from an earlier Init.
				partImage.sprite2D = null;
			}

			partNumberSprite.gameObject.SetActive(false);
			partTitleSprite.gameObject.SetActive(false);
		}
	}

	public void TurnOn()
	{
		TweenAlpha.Begin(gameObject, 0.3f, 1);
	}

	public void TurnOff()
	{
		TweenAlpha.Begin(gameObject, 0.3f, 0);
	}
}
