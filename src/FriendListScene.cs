/*
 * Drives a three-tab friends screen (friends, incoming requests, search) and keeps an empty-state
 * cover and a pending-request badge in step with the account's friend and request lists. Awake
 * picks the starting tab from the tab stored on SceneManager and sets the badge. OnTabButton
 * re-checks the cover when the user switches tabs. Each row action takes two steps. A Popup method
 * stores the tapped row in friendRowObject and opens a confirm dialog. That dialog's OK calls
 * BreakUpFriend, AcceptFriend or RejectFriend, which send the server request and update the
 * account lists and views in the response callback, reading friendRowObject at that moment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Shield;
using HaWeb;
using Object1 = UnityEngine.Object;

public class FriendListScene : BaseScene
{
	/// <summary>
	/// OnTabButton parses tab GameObject names into these members, so the tab objects must be named
	/// exactly like them; their order also matches toggles[0] to toggles[2] in
	/// SetToggleStartingState.
	/// </summary>
	public enum TabType
	{
		FriendList,
		RequestedList,
		Search,
	};

	//---------------------------------------------------------------------------
	public FriendListView friendListView;
	public RequestFriendListView friendRequestView;
	public GameObject popupFriendSearch;
	public FriendPopUpContent itemContainerRemove;
	public FriendPopUpContent itemContainerAccept;
	public GameObject EmptyCover;
	public RecursiveLocalize EmptyCoverLabel;

	//---------------------------------------------------------------------------
	GameObject friendRowObject;

	int _newRequestCount = 0;
	/// <summary>
	/// The setter shows the badge only for a nonzero count: 3 activates the label and shows "3",
	/// while 0 hides it.
	/// </summary>
	public int newRequestCount
	{
		get { return _newRequestCount; }
		set
		{
			_newRequestCount = value;
			if (value == 0)
			{
				newRequestCountLabel.gameObject.SetActive(false);
			}
			else
			{
				newRequestCountLabel.gameObject.SetActive(true);
				newRequestCountLabel.SetDynamicString(value.ToString());
			}
		}
	}

	//---------------------------------------------------------------------------
	[SerializeField]
	UIToggle[] toggles;

	//---------------------------------------------------------------------------
	[SerializeField]
	PingPongText	newRequestCountLabel;

	//---------------------------------------------------------------------------
	void Awake()
	{
		// Awake runs before any Start, so startsActive is set on the toggles before they
		// initialise and decides which tab opens first.
		SetToggleStartingState(SceneManager.Instance.friendListInitiaTab);
		UpdateNewFriendCount();
	}

	//---------------------------------------------------------------------------
	public override void Start()
	{
		base.Start();
	}

	//---------------------------------------------------------------------------
	void SetToggleStartingState(TabType initialTab)
	{
		Debug.Log("SetToggleStartingState() : " + initialTab);
		// Example: RequestedList turns on only toggles[1] and shows the cover when the request
		// view has no rows. Search and any other value always hide the cover and leave the label
		// untouched.
		switch (initialTab)
		{
		case TabType.FriendList:
			toggles[0].startsActive = true;
			toggles[1].startsActive = false;
			toggles[2].startsActive = false;
			// The friends tab tests the account's FriendList count, while the requests tab tests
			// the row count of the request view.
			EmptyCover.SetActive(AccountManager.Instance.Account.FriendList.Count == 0);
			EmptyCoverLabel.key = "EmptyFriendList";
			EmptyCoverLabel.OnLocalize();
			break;
		case TabType.RequestedList:
			toggles[0].startsActive = false;
			toggles[1].startsActive = true;
			toggles[2].startsActive = false;
			EmptyCover.SetActive( friendRequestView.rowCount == 0 );
			EmptyCoverLabel.key = "EmptyFriendRequest";
			EmptyCoverLabel.OnLocalize();
			break;
		case TabType.Search:
			toggles[0].startsActive = false;
			toggles[1].startsActive = false;
			toggles[2].startsActive = true;
			EmptyCover.SetActive(false);
			break;
		default:
			EmptyCover.SetActive(false);
			break;
		}
	}

	//---------------------------------------------------------------------------
	public void OnTabButton(GameObject tab)
	{
		Debug.Log( "OnTabButton() : " + tab.name );
		// Enum.Parse is case-sensitive and throws if the tab's name is not a TabType member. This
		// handler only updates the cover and its label text.
		TabType tabType = (TabType)System.Enum.Parse(typeof(TabType), tab.name);
		switch( tabType )  
		{
		case TabType.FriendList:
			EmptyCover.SetActive(AccountManager.Instance.Account.FriendList.Count == 0);
			EmptyCoverLabel.key = "EmptyFriendList";
			EmptyCoverLabel.OnLocalize();
			break;
		case TabType.RequestedList:
			EmptyCover.SetActive(friendRequestView.rowCount == 0);
			EmptyCoverLabel.key = "EmptyFriendRequest";
			EmptyCoverLabel.OnLocalize();
			break;
		case TabType.Search:
			EmptyCover.SetActive(false);
			break;
		default:
			EmptyCover.SetActive(false);
			break;
		}
	}

	//---------------------------------------------------------------------------
	public void PopupRemoveFriend(GameObject selectedObject)
	{
		// The row is remembered first because the confirm handler has no parameter and reads the
		// row from this field. The dialog prefab is added as a child of this scene, and the
		// prepared container becomes its content widget.
		friendRowObject = selectedObject;
		itemContainerRemove.InitializeWithFriendListItem( friendRowObject.GetComponent<FriendListItem>() );

		string title = "FriendsRelease";
		string message = "FriendsReleaseAskiing";

		GameObject go = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/Dialog_item_confirm", false) as GameObject);
		go.GetComponent<DialogItemConfirm>().SetContentWidget(itemContainerRemove.gameObject);
		go.GetComponent<DialogItemConfirm>().Init(title, message);
		go.GetComponent<DialogItemConfirm>().selectOK = BreakUpFriend;
	}

	//---------------------------------------------------------------------------
	public void PopupAcceptFriend(GameObject selectedObject)
	{
		// Accept and Reject both fill itemContainerAccept; they differ only in the message and in
		// the handler wired to OK.
		friendRowObject = selectedObject;
		itemContainerAccept.InitializeWithFriendListItem( friendRowObject.GetComponent<FriendListItem>() );

		string title = "FriendsNotification";
		string message = "FreindsRequestAgree";

		GameObject go = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/Dialog_item_confirm", false) as GameObject);
		go.GetComponent<DialogItemConfirm>().SetContentWidget(itemContainerAccept.gameObject);
		go.GetComponent<DialogItemConfirm>().Init(title, message);
		go.GetComponent<DialogItemConfirm>().selectOK = AcceptFriend;
	}

	//---------------------------------------------------------------------------
	public void PopupRejectFriend(GameObject selectedObject)
	{
		friendRowObject = selectedObject;
		itemContainerAccept.InitializeWithFriendListItem( friendRowObject.GetComponent<FriendListItem>() );

		string title = "FriendsNotification";
		string message = "FreindsRequestReject";

		GameObject go = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/Dialog_item_confirm", false) as GameObject);
		go.GetComponent<DialogItemConfirm>().SetContentWidget(itemContainerAccept.gameObject);
		go.GetComponent<DialogItemConfirm>().Init(title, message);
		go.GetComponent<DialogItemConfirm>().selectOK = RejectFriend;
	}

	//---------------------------------------------------------------------------
	public void BreakUpFriend()
	{
		// Nothing changes locally until the server callback runs, and the response r is not read
		// there. The callback looks up the account entry by the row's userCode. If no entry
		// matches, Find yields null and Remove removes nothing, but the row is still deleted and
		// the count refreshed.
		CServer.Instance.Friend.BreakUpFriend(friendRowObject.GetComponent<FriendListItem>().userCode,
		                                      (CResponse r) =>
		{
			AccountManager.Instance.Account.FriendList.Remove(AccountManager.Instance.Account.FriendList.Find((friend) => friend.userCode == friendRowObject.GetComponent<FriendListItem>().userCode));
			friendListView.DeleteCompanionRow( friendRowObject );
			friendListView.RefreshFriendCount();
			friendListView.gameObject.GetComponentInChildren<UIScrollView>().Scroll(0.1f);
		});
	}
		
	//---------------------------------------------------------------------------
	public void AcceptFriend()
	{
		CServer.Instance.Friend.AcceptFriend(friendRowObject.GetComponent<FriendListItem>().userCode,
		                                     (CResponse r) =>
		                                     {
			// A new FriendInfo is built from the request's info before that entry leaves
			// RequestFriendList. The copy is added to FriendList and given its own row on the
			// friend view.
			FriendList.FriendInfo newFriend = new FriendList.FriendInfo(friendRowObject.GetComponent<FriendListItem>().friendInfo);
			AccountManager.Instance.Account.RequestFriendList.Remove(friendRowObject.GetComponent<FriendListItem>().friendInfo);
			AccountManager.Instance.Account.FriendList.Add(newFriend);
			friendListView.MakeCompanionRow(newFriend, CompanionType.Friend, true);
			friendListView.RefreshFriendCount();
			friendListView.gameObject.GetComponentInChildren<UIScrollView>().Scroll(0.1f);
			friendRequestView.DeleteCompanionRow( friendRowObject );
			// Recounting from the list keeps the badge correct: 2 pending requests, one accepted,
			// leaves a badge of 1.
			UpdateNewFriendCount();
		});
	}
	
	//---------------------------------------------------------------------------
	public void RejectFriend()
	{
		CServer.Instance.Friend.RejectFriend(friendRowObject.GetComponent<FriendListItem>().userCode,
		                                     (CResponse r) =>
		{
			// Remove uses the element type's equality, so the row's friendInfo must equal an entry
			// in RequestFriendList for the account list to shrink; the row is deleted either way.
			AccountManager.Instance.Account.RequestFriendList.Remove(friendRowObject.GetComponent<FriendListItem>().friendInfo);
			friendRequestView.DeleteCompanionRow( friendRowObject );
			friendRequestView.gameObject.GetComponentInChildren<UIScrollView>().Scroll(0.1f);
			UpdateNewFriendCount();
		});
	}

	//---------------------------------------------------------------------------
	public override void Close()
	{
		base.Close();
	}
	
	//---------------------------------------------------------------------------
	public void OnCharacterDetail(GameObject leader)
	{
		// Nothing happens when the leader has no characterInfo. Otherwise the data is stored on
		// SceneManager before GoTo, so the detail scene can read it.
		if (leader.GetComponent<LeaderCharacterComponent>().characterInfo != null)
		{
			Debug.Log("OnCharacterDetail" + leader.GetComponent<LeaderCharacterComponent>().characterInfo.templateId);
			SceneManager.Instance.SetCharacterDetailData(leader.GetComponent<LeaderCharacterComponent>().characterInfo);
			SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
		}
	}

	//---------------------------------------------------------------------------
	public void UpdateNewFriendCount()
	{
		// The badge always equals the current number of incoming requests.
		int count = AccountManager.Instance.Account.RequestFriendList.Count;
		newRequestCount = count;
	}
}
