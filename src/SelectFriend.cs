/*
 * Builds a companion picker from friends whose last rental is more than two hours old, followed by
 * the server's stranger list.
 */
using HaWeb;
using UnityEngine;
using System;
using System.Linq;
public class SelectFriend : FriendListBase
{
	void Awake()
	{
		Init();
	}

	void OnEnable()
	{
		// Each time the list is shown, the first child slider is set back to 0.
		GetComponentInChildren<UISlider>().value = 0;
	}
	
	//---------------------------------------------------------------------------
	public void Init()
	{
		// isMission is true only while the current scene is SELECTMISSION, and it is passed to
		// both groups of rows.
		bool isMission = (SceneManager.Instance.CurrentSceneName == SceneName.SELECTMISSION) ? true : false;
		if (AccountManager.Instance.Account.FriendList.Count > 0)
			MakeCompanionRows(AccountManager.Instance.Account.FriendList
			                  .Where(friendinfo => (DateTime.Now - friendinfo.lastRentalDate).TotalHours > 2),
			                  CompanionType.Friend, isMission);
		MakeCompanionRows(CServer.Instance.Friend.strangerList, CompanionType.Stranger, isMission);
	}
}
