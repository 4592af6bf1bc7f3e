/*
 * Holds one notice entry mapped from JSON; the write-only type property converts its string into
 * the InformationType enum.
 */
using System;

public class Information
{
	public enum InformationType
	{
		Notice = 0,		// 공지사항
		Friend = 1,		// 친구 요청
		Raid = 2,
		Achievement = 3,
	}

	public InformationType Type { get; private set; }

	// JSON-SET
	public string bulletinId;
	public string title;
	public string description;
	public string type
	{
		set
		{
			this.Type = StringToEnumConverter.Convert<Information.InformationType>(value, true);
		}
	}

	public DateTime creationDate;
}
