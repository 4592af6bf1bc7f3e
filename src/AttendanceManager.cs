/*
 * Shows the login-bonus popups one after another and records which bonuses were shown today.
 * InitAttendance takes the active bonuses and a user state per bonus, keyed by bonus id.
 * InitializeAttendancePopup then creates one popup for the entry at currentListIndex. Each popup
 * close calls closeAttendance, which moves the index on and opens the next popup. After the last
 * popup it saves the list to PlayerPrefs as JSON and resumes the lobby's start-dialog queue.
 * ReadAttendanceJsonData parses that saved JSON back, so the lobby can skip bonuses already shown
 * on the same day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using Gu2;
using Shield;
using Shield.Network;

public class AttendanceManager : MonoBehaviour 
{
	public List<CGetLoginBonusListResponse> getloginBonusList;

	/// <summary>
	/// Keyed by loginBonusId. It must hold an entry for every item in getloginBonusList, or the
	/// dictionary lookup in InitializeAttendancePopup throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string,CGetUserLoginBonus> getUserLoginBonus;

	private GameObject attendancePopup = null;

	public class AttendanceData
	{
		public string objectId;
		public DateTime lastCheckDate;
	}

	/// <summary>
	/// Index into getloginBonusList of the popup now shown. It starts at 0 and only closeAttendance
	/// moves it forward.
	/// </summary>
	private int currentListIndex;

	public void InitAttendance(List<CGetLoginBonusListResponse> loginBonusList,Dictionary<string,CGetUserLoginBonus> userLoginBonus)
	{
		SoundManager.Instance.SoundEffectPlay("sound/SE_4002");
		SoundManager.Instance.VoiceSoundEffectPlay("voicesound/rin_0006");

		getloginBonusList = loginBonusList;

		getUserLoginBonus = userLoginBonus;

		InitializeAttendancePopup(getloginBonusList[currentListIndex]);
	}

	public void InitializeAttendancePopup(CGetLoginBonusListResponse loginbonusData)
	{
		attendancePopup = NGUITools.AddChild(gameObject
		                                       , ObjectLoader.Load("Prefabs/UI/Attendance/AttendancePopup") as GameObject);
		// The user state is assigned before SetAttendanceData because that call passes it on to
		// whichever bonus view it picks.
		attendancePopup.GetComponent<AttendancePopup>().userLoginBonus = getUserLoginBonus[loginbonusData.loginBonusId];
		attendancePopup.GetComponent<AttendancePopup>().attendanceManager = this;
		attendancePopup.GetComponent<AttendancePopup>().SetAttendanceData(loginbonusData);

	}

	public void closeAttendance()
	{
		currentListIndex ++;
		Destroy(attendancePopup);

		// With a list of three, the closes raise the index to 1, 2 and 3. Only the third close
		// finds Count no longer greater and falls to the save branch.
		if(getloginBonusList.Count > currentListIndex)
		{
			InitializeAttendancePopup(getloginBonusList[currentListIndex]);
		}
		else
		{
			//json作る
			CreateJsonText();
			// The lobby is found by its instantiated object name. If it is absent, the start
			// dialogs are not resumed from here.
			if(GameObject.Find ("Lobby(Clone)") != null)
			{
				GameObject.Find ("Lobby(Clone)").GetComponent<MainLobby>().CreateStartDialog();
			}
		}
	}

	public void CreateJsonText()
	{
		// The JSON is built by hand in the form
		// {"status":"Ok","result":[{"objectId":"id","lastCheckDate":"now"},...]}, with entries
		// separated by commas after the first.
		string statusStart = "{\"status\":\"Ok\",\"result\":[";
		string statusEnd = "]}";
		
		StringBuilder loginBonusData = new StringBuilder();
		loginBonusData.Append(statusStart);

		int i = 0;
		foreach(CGetLoginBonusListResponse data in this.getloginBonusList)
		{
			if(i > 0)
			{
				loginBonusData.Append(",");
			}
			loginBonusData.Append("{");
			
			loginBonusData.Append("\"objectId\":\"" + data.loginBonusId);
			loginBonusData.Append("\"");
			// The date uses the invariant culture format, so it reads back the same on every
			// device.
			loginBonusData.Append(",\"lastCheckDate\":\"" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
			loginBonusData.Append("\"");

			loginBonusData.Append("}");

			i ++;
		}

		loginBonusData.Append(statusEnd);


		// The whole saved record is replaced, so it holds only the bonuses from this session's
		// list, each stamped with the current time.
		PlayerPrefs.SetString("AttendanceData",loginBonusData.ToString().Trim());


	}

	public AttendanceData[] ReadAttendanceJsonData()
	{
		string strData = PlayerPrefs.GetString("AttendanceData", string.Empty);
		
		// Returns null when nothing was saved or the result field has no JSON type, so callers
		// must check for null.
		if (!string.IsNullOrEmpty(strData))
		{
			JsonData jsonResultData = JsonMapper.ToObject<JsonData>(strData);

			JsonData jsonData = jsonResultData["result"];
			if (jsonData.GetJsonType() != LitJson.JsonType.None)
			{
				AttendanceData[] objectId = new AttendanceData[jsonData.Count];
				for (int i = 0; i < jsonData.Count; i++)
				{
					JsonData objData = jsonData[i];
					objectId[i] = JsonMapper.ToObject<AttendanceData>(objData.ToJson());
				}
				
				return objectId;
			}
		}
		return null;
	}
	
}
