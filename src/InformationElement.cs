/*
 * Fills one notice row from an Information entry and shows the entry's age as a localization key
 * built from the time elapsed since creation.
 */
using System;
using System.Text;
using UnityEngine;

public class InformationElement : MonoBehaviour
{
	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private RecursiveLocalize creationDate;

	[SerializeField]
	public GameObject newBadge;

	private const string SPACING = " ";

	public void Init(Information information)
	{
		this.name = information.bulletinId;

		title.text = information.title;
		description.text = information.description;

		SetCreationDate(information.creationDate);
	}

	public bool isNew
	{
		set
		{
			newBadge.SetActive(value);
		}
	}

	private void SetCreationDate(DateTime createdDate)
	{
		// The result is assigned as the key of a RecursiveLocalize label rather than as plain
		// text.
		var timeGap = DateTime.Now - createdDate;

		creationDate.key = BuildTimeString(timeGap);
	}

	private static string BuildTimeString(TimeSpan timeGap)
	{
		StringBuilder stringBuilder = new StringBuilder();

		// Only the largest units are shown. 1 day 5 hours gives "1@DAY; 5@BEFOREHOUR;", and 2 days
		// 0 hours gives "2@BEFOREDAY;". Anything under a minute, including a creation date in the
		// future, falls through to "0@BEFOREMINUTE;".
		if (timeGap.Days > 0)
		{
			if (timeGap.Hours > 0)
			{
				stringBuilder.Append(timeGap.Days.ToString() + "@DAY;");
				stringBuilder.Append(SPACING + timeGap.Hours.ToString() + "@BEFOREHOUR;");
			}
			else
			{
				stringBuilder.Append(timeGap.Days.ToString() + "@BEFOREDAY;");
			}
		}
		else if (timeGap.Hours > 0)
		{
			stringBuilder.Append(timeGap.Hours.ToString() + "@BEFOREHOUR;");
		}
		else if (timeGap.Minutes > 0)
		{
			stringBuilder.Append(timeGap.Minutes.ToString() + "@BEFOREMINUTE;");
		}
		else
		{
			stringBuilder.Append("0@BEFOREMINUTE;");
		}

		return stringBuilder.ToString();
	}
}
