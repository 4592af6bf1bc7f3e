/*
 * Displays one login bonus and chooses between two bonus views based on the bonus's type string.
 * AttendanceManager sets userLoginBonus and attendanceManager before it calls SetAttendanceData,
 * and closing routes back to that manager.
 */
using UnityEngine;
using System;
using Shield;
using Shield.Network;
using Shield.StoryLink.Struct;

public class AttendancePopup : MonoBehaviour 
{
	public enum AttendanceType
	{
		normal = 0,
		special
	}
	
	public AttendanceType attendanceType;

	public CGetLoginBonusListResponse loginBonusData;

	public CGetUserLoginBonus userLoginBonus;

	public AttendanceManager attendanceManager;

	public IBonusReward currentBonusClass;

	public LoginBonus loginBonus;
	public CampaignBonus campaignBonus;

	public UILabel lynText;

	public void SetAttendanceData(CGetLoginBonusListResponse loginBonusList)
	{
		loginBonusData = loginBonusList;

		// The type string becomes normal or special. That decides which of loginBonus or
		// campaignBonus is active, which localized line is shown, and which view receives the data
		// through IBonusReward.SetData.
		attendanceType = StringToEnumConverter.Convert<AttendancePopup.AttendanceType>(loginBonusData.type, true);

		switch (attendanceType)
		{
			case AttendanceType.normal:
				currentBonusClass = loginBonus;
				loginBonus.gameObject.SetActive(true);
				campaignBonus.gameObject.SetActive(false);
				this.lynText.text = Localization.Get("AttendanceLynNormal");
				break;
			case AttendanceType.special:
				currentBonusClass = campaignBonus;
				campaignBonus.gameObject.SetActive(true);
				loginBonus.gameObject.SetActive(false);
				this.lynText.text = Localization.Get("AttendanceLynSpecial");

				break;
		}

		currentBonusClass.SetData(loginBonusData,userLoginBonus);

	}

	/// <summary>
	/// Closing is delegated so the manager can destroy this popup and open the next one or finish.
	/// </summary>
	public void CloseAttendance()
	{
		attendanceManager.closeAttendance();
	}
}
