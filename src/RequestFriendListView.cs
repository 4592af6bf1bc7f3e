/*
 * Lists incoming friend requests as rows built from the account's RequestFriendList. It also sets
 * the owning scene's empty cover for the requests tab. Awake builds the rows once, and OnEnable
 * resets every child scroll view each time the view is shown.
 */
using HaWeb;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Object1 = UnityEngine.Object;
public class RequestFriendListView : FriendListBase
{
	
	public FriendListScene uiRoot;

	//---------------------------------------------------------------------------
	void Awake()
	{
		Init();
	}

	//---------------------------------------------------------------------------
	void OnEnable()
	{
		UIScrollView[] scrollViews = GetComponentsInChildren<UIScrollView>();
		foreach( UIScrollView scroller in scrollViews)
			scroller.ResetPosition();
	}

	//---------------------------------------------------------------------------
	public void Init()
	{
		MakeCompanionRows( AccountManager.Instance.Account.RequestFriendList, CompanionType.Friend, true );
		
		// uiRoot must already be assigned, since Init writes the request-tab cover and label
		// straight onto the scene.
		uiRoot.EmptyCover.SetActive( rowCount == 0 );
		uiRoot.EmptyCoverLabel.key = "EmptyFriendRequest";
		uiRoot.EmptyCoverLabel.OnLocalize();
	}
}
