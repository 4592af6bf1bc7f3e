/*
 * Builds the main lobby: the card frames showing the main deck, the quick bar, and the chain of
 * server loads that runs once the account is logged in. Awake creates the frames and starts
 * WaitNetwork, which polls once a second until login. On the first visit from the title it then
 * runs LoadAllData, and on later visits LoadDefaultData. Both paths reach Init, which finishes
 * setup and may jump straight to another scene. Notices due at start are queued in startDialogList
 * and shown one at a time by CreateStartDialog. The web view, the dialogs and the end of the
 * attendance popups all call CreateStartDialog again. The remaining public methods are button
 * handlers that switch scenes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Shield;
using Gu2;
using LitJson;
using Shield.Network;
using Shield.StoryLink;
using Shield.StoryLink.Struct;
using Shield.Dialog;
using Shield.ShopBundle;
using UnityEngine.SocialPlatforms;

public class MainLobby : MonoBehaviour {

	/// <summary>
	/// One parent per card slot, and SetCardFrameInfo builds a frame under each. The code indexes
	/// slots 0 to 9, with slots 5 to 9 mirroring slots 0 to 4.
	/// </summary>
	public GameObject[] mainCardParents;
	public MainCardFrame[] mainCards;
	public Camera LobbyCamera;
	public GameObject enhanceMenu;
	public ScrollingGrid container;
	public AttendanceManager attendanceManager;
	public GameObject googleLoginButton;
	public GameObject appleLoginButton;

	private string cardFramePath = "Prefabs/UI/CardFrame/Card_Frame";
	private string storyFramePath = "Prefabs/UI/CardFrame/Story_Frame";
	/// <summary>
	/// Counts WaitNetwork calls. Because it is incremented before the check, the test against 1
	/// passes on every call.
	/// </summary>
	private int wait = 0;
	/// <summary>
	/// Set at the end of Init. Until then OnEnable skips refreshing the cards.
	/// </summary>
	private bool isInit = false;
	private bool mWaitingForAuth = false;
	private GameObject googleLoginPopup = null;
	private GameObject appleLoginPopup = null;
	/// <summary>
	/// Static, so the start notice web view is shown once per run rather than once per lobby visit.
	/// </summary>
	public static bool enableStartingNotice = true;
	/// <summary>
	/// Static. It is cleared on the first logged-in lobby load, so later visits take the
	/// LoadDefaultData path.
	/// </summary>
	public static bool isVisitedFromTitle = true;
	/// <summary>
	/// Pending start dialogs. CreateStartDialog shows them in a fixed priority and removes each one
	/// as it is shown.
	/// </summary>
	private List<StartDialog> startDialogList = new List<StartDialog>();

	private enum StartDialog
	{
		None=0,
		Rental,
		GiftBox,
		AssociateSNS
	}

	void Awake()
	{
		TableManager tm=TableManager.Instance; 
		string str="160000Name";
		// Localization.Get returns the key itself when no text is found for it, so getting the key
		// back triggers loading the string bag.
		if (Localization.Get(str)==str)
			TableManager.Instance.GetStringBag();

		if(DeviceSettings.IsTablet){

			SceneManager.Instance.StartSceneName = "MainLobby";
			// シザリングの停止
			Scissor.self.DestroyScissor();
		}
		Scissor.self.UpdateResolution();

		// The quick bar is parented to the lobby and stored in SceneManager so OnEnable and other
		// code can reach it. On tablets it sits 182 units higher.
		GameObject quickObj = Instantiate(ObjectLoader.Load("Prefabs/UI/QuickBar")) as GameObject;
		quickObj.transform.parent = transform;
		quickObj.transform.localScale = Vector3.one;
		
		if(DeviceSettings.IsTablet){
			quickObj.transform.localPosition = Vector3.up * 182;
		}
		
		SceneManager.Instance.QuickBar = quickObj;

		SetCardFrameInfo();
		// The frames must exist before WaitNetwork, because Init, reached through it, fills them
		// in InitMainCards.
		WaitNetwork();
	}
	
	void OnEnable()
	{
		if (isInit)
		{
			// Re-reads the main party on every re-entry after Init, so the cards match the current
			// main deck.
			InitMainCards();
		}
		
		if(DeviceSettings.IsTablet){
			// ビュー遷移のたびにクイックバーの位置を修正
			SceneManager.Instance.QuickBar.transform.localPosition = Vector3.up * 182; 
			if(Scissor.self.getStackCount() == 0){
				// 縦横切り替えに対応させるためにリサイズ関数を呼ぶ
				Scissor.self.UpdateResolution();
			}
		}
	}

	private void Init()
	{
		SceneManager.Instance.MainMenu = gameObject;
		SceneManager.Instance.currentMainCamera = GetComponentInChildren<Camera>().camera;
		
		AccountManager.Instance.Account.party.RefreshAllPartyInfo();
		CharacterInventoryItem[] deck=AccountManager.Instance.Account.party.GetParty(0);
		InitMainCards();
		container.UpdateChildScale();

		// Returning from a game or a story clears the scene stack and moves on. It goes to the
		// raid boss screen when a raid was selected or RaidData.met is set, and to the saved story
		// otherwise.
		if(SceneManager.Instance.GetLastScene()==SceneName.GAMEVIEW
		   ||SceneManager.Instance.GetLastScene()==SceneName.STORYMODE)
		{
			SceneManager.Instance.ClearSceneStack();

			if(GameData.Instance.selectedEpisode.selectedGame==SelectedGame.Raidboss
			   ||RaidData.Instance.met)
			{
				SceneManager.Instance.GoTo(SceneName.RAIDBOSS);
			}else{
			OnLatestStory();
			}
		}

		if(DeviceSettings.IsTablet){
			SceneManager.Instance.LoadManager.PassComplete();
		}else{
			SceneManager.Instance.LoadManager.LoadComplete();
		}

		isInit = true;

		// The tutorial starts while the per-nickname value stored in PlayerPrefs is below 255. A
		// missing key reads as 0, so it starts then too.
		if (PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", 0) < 255)
		{
			SelectionTutorialManager.Instance.Init();
		}
		
		// While the current time is inside the raid mode window, with both ends included, a button
		// effect is added, placed lower on tablets.
		if(Configuration.Instance.CommonConfig.raidMode.startDate <= System.DateTime.Now &&
		   System.DateTime.Now <= Configuration.Instance.CommonConfig.raidMode.closeDate)
		{
			GameObject effectobj = NGUITools.AddChild(gameObject,ObjectLoader.Load("Prefabs/UI/buttoneffect01_P") as GameObject);
			if(DeviceSettings.IsTablet){
				effectobj.transform.localPosition = new Vector3(-222.3f,-646.3f,0);
			}else{
				effectobj.transform.localPosition = new Vector3(-222.3f,-468.6f,0);
			}
		}

		// MainLobbyはLobbyObjectに登録
		BackButtonManager.Instance.PushScene(gameObject);
	}

	//Set cardframe info before init mainCards
	private void SetCardFrameInfo()
	{
		// The array is sized to the parents. WeeklyEvent slots get the story frame prefab and all
		// other slots get the card frame, each scaled to 0.7 of the prefab's own scale.
		mainCards = new MainCardFrame[mainCardParents.Length];
		
		object o = ObjectLoader.Load(cardFramePath);
		object o2 = ObjectLoader.Load(storyFramePath);

		//Create mainCard instance and set scale and position
		for(int i=0; i<mainCardParents.Length; i++)
		{
			if(mainCardParents[i].GetComponent<SetCardFrame>().cardType==MainCardFrame.CardType.WeeklyEvent)
			{
				mainCards[i] = NGUITools.AddChild(mainCardParents[i],o2 as GameObject).GetComponent<MainCardFrame>();
				mainCards[i].gameObject.transform.localScale = mainCards[i].gameObject.transform.localScale	* 0.7f;
			}
			else
			{
				mainCards[i] = NGUITools.AddChild(mainCardParents[i],o as GameObject).GetComponent<MainCardFrame>();
				mainCards[i].gameObject.transform.localScale = mainCards[i].gameObject.transform.localScale	* 0.7f;
			}
			
			mainCardParents[i].GetComponent<SetCardFrame>().SetCardProperty(mainCards[i], container, false);
		}

		//if daily event selected, change event card
		SetWeeklyEventCard();
	}

	public void InitMainCards()
	{
		// Only the first five main-deck entries are used, each filling slot i and its mirror at
		// i+5. A null entry, or one with an empty templateId, shows an empty card; with seven
		// entries, the sixth and seventh are ignored.
		AccountManager.Instance.Account.party.RefreshMainPartyInfo();
		int i=0;
		foreach (var card in AccountManager.Instance.Account.party.GetMainDeck())
		{
			if (i < 5)
			{
				if (card == null || string.IsNullOrEmpty(card.templateId))
				{
					mainCards[i].SetEmptyCard();
					mainCards[i+5].SetEmptyCard();
				}
				else
				{
					mainCards[i].SetCard(card, true);
					mainCards[i+5].SetCard(card, true);
				}
				++i;
			}
		}
	}

	private void SetWeeklyEventCard()
	{
		//If weekly event selected in lobby scene, change card to weekly event
		//get today's data
		DayOfWeek today = DateTime.Now.DayOfWeek;
		
		// Slots 4 and 9 show a sprite chosen by weekday name. DayOfWeek.ToString gives the English
		// name, so on a Monday the path ends in card_Monday.
		mainCards[4].image.sprite2D = ObjectLoader.Load("Image/SelectMission/DailyEvent/card_" + today.ToString()) as Sprite;
		mainCards[4].image.GetComponent<UIButton>().SpriteUpdate(mainCards[4].image.sprite2D);
		
		mainCards[9].image.sprite2D = ObjectLoader.Load("Image/SelectMission/DailyEvent/card_" + today.ToString()) as Sprite;
		mainCards[9].image.GetComponent<UIButton>().SpriteUpdate(mainCards[4].image.sprite2D);		
	}

	private void WaitNetwork()
	{
		wait++;
		// Until AccountManager reports a login, the method schedules itself again one second
		// later. Invoke needs the method name as a string for this.
		if (wait >= 1)
		{
			if (AccountManager.Instance.isLogined)
			{
				if(isVisitedFromTitle)
				{
					isVisitedFromTitle = false;

					LoadAllData();

				}
				else
				{
					LoadDefaultData();
				}
			}
			else
			{
				Invoke("WaitNetwork", 1);
			}
		}
	}

	private void LoadAllData()
	{
		Debug.Log("LoadAllData()");
		// The rental notice is queued if either rental count is positive.
		if(AccountManager.Instance.Account.rentalCount.friend > 0 || AccountManager.Instance.Account.rentalCount.stranger > 0)
		{
			startDialogList.Add(StartDialog.Rental);
		}

		// All other loads start only after the character list arrives. Decks 0, 1 and 2 are
		// fetched one after another, and Init runs only after the third arrives. The other
		// requests run alongside with no order among them.
		CServer.Instance.Inventory.GetCharacterList(response => {

						CServer.Instance.Deck.GetDeck(0, (CResponse response0) => {
							CServer.Instance.Deck.GetDeck(1, (CResponse response1) => {
								CServer.Instance.Deck.GetDeck(2, (CResponse response2) => {
									CharacterInventoryItem[] doubt = AccountManager.Instance.Account.party.GetMainDeck();
									
									TimeManager.Instance.NormalSpeed();
									Init();
								});
							});
						});
						
						CServer.Instance.Inventory.GetAccessoryList(r1 => {
							AccountManager.Instance.Account.party.RefreshAllPartyInfo();
						});
						
						CServer.Instance.Inventory.GetItemList(r2 => {
						});
						
						AccountManager.Instance.Account.friendList.refreshFriendList(r3 => {
							AccountManager.Instance.Account.friendList.refreshRequestList(r4 => {
								CServer.Instance.Common.GetInformation(r5 => {
									if (SceneManager.Instance.QuickBar != null)
									{
										SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewFriendCount();
										SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewInformationCount();
									}
								});
							});
						});

						AccountManager.Instance.Account.shopBundleList.Refreash();

						CServer.Instance.Story.GetQuestList(r => {
							if (r != null)
							{
								StoryLinkManager.Instance.InitialUnlock(r);
							}
						});
						
						CServer.Instance.Story.GetEventOpenList(r => {
							if (r != null)
							{
								StoryLinkManager.Instance.eventOpenList = r as GetEventOpenListResponse[];
							}
						});
						
						// The gift notice is queued only on the first lobby visit with gifts
						// waiting. The following CreateStartDialog call starts the queue,
						// beginning with the start notice web view if it has not been shown this
						// run.
						CServer.Instance.GiftBox.GetGiftBox(r => {
							SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateUnreceivedGiftCount();
							if (SceneManager.Instance.MainLobbyVisitingCount == 1 && AccountManager.Instance.Account.GiftBox.Count > 0)
							{
								startDialogList.Add(StartDialog.GiftBox);
							}
							CreateStartDialog();
						});

						// The attendance check runs as a coroutine alongside the requests above,
						// and its popups resume the start dialogs when they finish.
						StartCoroutine(AttendanceBonus());

						
						// Net effect: the Google button is active and the Apple button is hidden.
						googleLoginButton.SetActive(false);
						appleLoginButton.SetActive(false);
						googleLoginButton.SetActive(true);
						
					});
	}

	/// <summary>
	/// Refreshes the friend, request and information counts and the event open list. It calls Init
	/// at once without waiting for any of these responses.
	/// </summary>
	private void LoadDefaultData()
	{
		Debug.Log("LoadDefaultData()");
		AccountManager.Instance.Account.friendList.refreshFriendList(r3 => {
			AccountManager.Instance.Account.friendList.refreshRequestList(r4 => {
				CServer.Instance.Common.GetInformation(r5 => {
					CServer.Instance.Story.GetEventOpenList(r => {
						if (r != null)
						{
							StoryLinkManager.Instance.eventOpenList = r as GetEventOpenListResponse[];
						}
					});
					
					if (SceneManager.Instance.QuickBar != null)
					{
						SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewFriendCount();
						SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewInformationCount();
					}
				});
			});
		});
		
		SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateUnreceivedGiftCount();
		
		Init();
		
		googleLoginButton.SetActive(false);
		appleLoginButton.SetActive(false);
		googleLoginButton.SetActive(true);
	}
	
	public void CreateStartDialog()
	{
		// The first call in a run shows the notice web view, gives it this method as its callback,
		// and returns without showing anything else.
		if(enableStartingNotice)
		{
			Debug.Log("enableStartingNotice!");
			enableStartingNotice = false;
			// WEBVIEW表示
			string url = CServer.Instance.ServerURL +  WebViewURL.MAIN;
			WebViewManager.instance.StartWebView(url,CreateStartDialog);
			return;
		}

		if(startDialogList == null || startDialogList.Count == 0)
		{
			return;
		}

		// While any dialog is on the BackButtonManager stack nothing is shown, and a later call
		// resumes the queue.
		if(BackButtonManager.Instance.DialogStack.Count > 0)
		{
			return;
		}
		else
		{
			Debug.Log("startDialogList count : " + startDialogList.Count);
			// Shows one dialog per call in the order Rental, GiftBox, AssociateSNS, whatever the
			// queue order, and each dialog gets this method as its callback. With Rental and
			// GiftBox queued, the first call shows Rental and the call from its close shows
			// GiftBox. The next call then returns on the empty list.
			if(startDialogList.Exists(data => data == StartDialog.Rental))
			{
				SoundManager.Instance.SoundEffectPlay("sound/SE_4002");
				new DialogTools("RentalReward","RentalRewardDescription",DialogType.Alert,CreateStartDialog);
				startDialogList.Remove(StartDialog.Rental);
			}
			else if(startDialogList.Exists(data => data == StartDialog.GiftBox))
			{
				SoundManager.Instance.SoundEffectPlay("sound/SE_4002");

				SoundManager.Instance.VoiceSoundEffectPlay("voicesound/rin_0005");	

				new DialogTools("GiftApproval","GiftHasArrived",DialogType.Alert,CreateStartDialog);
				startDialogList.Remove(StartDialog.GiftBox);
			}
			else if(startDialogList.Exists(data => data == StartDialog.AssociateSNS))
			{
				new DialogTools("AssociateGooglePlay","GooglePlayDialogDescription",DialogType.Confirm,CreateStartDialog,CreateStartDialog);
				// Records in PlayerPrefs that the association prompt was shown.
				PlayerPrefs.SetInt("AssociateSNSPopup", 1);
				startDialogList.Remove(StartDialog.AssociateSNS);
			}
		}
	}

	public void EnhanceMenu()
	{
		if(enhanceMenu.activeSelf == true)
		{
			enhanceMenu.SetActive(false);
		}
		else
		{
			enhanceMenu.SetActive(true);
		}
	}
	/// <summary>
	/// Picks the mission select scene for the saved story. With no saved story it goes to normal
	/// select and turns auto-select back off. With quest state NORMAL it goes to normal select, and
	/// otherwise to event select.
	/// </summary>
	public void OnLatestStory()
	{
		SelectStory.isAutoSelectStory = true;
		StoryLinkManager.StorySet defaultSet = SceneManager.Instance.GetSavedStory();

		if (defaultSet == null)
		{
			SelectStory.isAutoSelectStory = false;
			SceneManager.Instance.GoTo(SceneName.SELECTMISSIONNORMAL);
		}
		else if (defaultSet.part.questState == GAME_STATE.NORMAL)
		{
			SceneManager.Instance.GoTo(SceneName.SELECTMISSIONNORMAL);
		}
		else
		{
			SceneManager.Instance.GoTo(SceneName.SELECTMISSIONEVENT);
		}
	}

	public void OnEventStory()
	{
		SelectStory.autoOpenWeeklyEvent = true;
		SceneManager.Instance.GoTo(SceneName.SELECTMISSIONEVENT);
	}

	public void OnGo()
	{
		SceneManager.Instance.GoTo(SceneName.SELECTMISSIONNORMAL);
	}
	
	public void Gacha()
	{
		SceneManager.Instance.GoTo(SceneName.GACHA);
	}

	public void Enhancement()
	{
		SceneManager.Instance.GoTo(SceneName.ENHANCEMENT);
	}

	public void LimitBreak()
	{
		SceneManager.Instance.GoTo(SceneName.LIMITBREAK);
	}

	public void Transmission()
	{
		SceneManager.Instance.GoTo(SceneName.TRANSMISSION);
	}

	public void Accessory()
	{
		SceneManager.Instance.GoTo(SceneName.ACCESSORY);
	}
	
	public void Inventory()
	{
		SceneManager.Instance.GoTo(SceneName.INVENTORY);
	}
	public void OpenSell()
	{
		SceneManager.Instance.GoTo(SceneName.SELLCHARACTER);
	}
	public void Achievement()
	{
		SceneManager.Instance.GoTo(SceneName.ACHIEVEMENT);
	}

	public void Raid()
	{
		SceneManager.Instance.GoTo(SceneName.RAIDBOSS);
	}

	public void Shop()
	{
		SceneManager.Instance.GoTo(SceneName.SHOP);
	}
	
	public void CharacterDetail(string name)
	{
		SceneManager.Instance.SetCharacterDetailData(AccountManager.Instance.Account.CharacterInventory[name]);
		SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
	}	

	public void OpenDeckEdit()
	{
		SceneManager.Instance.GoTo(SceneName.DECKEDIT);	
	}

	public void OpenNoticeWebView()
	{
		SoundManager.Instance.OKSoundPlay();
		
		// Uses the same URL as the start notice but passes no callback, so it does not drive the
		// start dialog queue.
		string url = CServer.Instance.ServerURL + WebViewURL.MAIN;
		WebViewManager.instance.StartWebView(url);
	}

	private void AssociateSNS(string associationType, string associationId)
	{
		// The association request is sent only when the account's login type differs from the
		// given type, compared case-insensitively. Its response is ignored.
		if (string.Compare(AccountManager.Instance.GetLoginType(), associationType, true) != 0) {
			CServer.Instance.User.AssociateSNS(associationType, associationId, r0 => {});
		}
	}

	private void AssociateGooglePlay()
	{
		// If the user is not yet signed in, authentication runs first and mWaitingForAuth stays
		// true until its callback. Either way the start dialog queue is resumed. After a
		// successful sign-in, or when already signed in, the Play Games user id is associated as
		// google.
		if (!UnityEngine.Social.localUser.authenticated)
		{
			mWaitingForAuth = true;
			UnityEngine.Social.localUser.Authenticate((bool success) => {
				CreateStartDialog();

				mWaitingForAuth = false;
				if (success)
				{
					Debug.Log("Auth Succeed.");
					AssociateSNS("google", GooglePlayGames.PlayGamesPlatform.Instance.GetUserId());
				}
				else
				{
					Debug.LogError("Auth failed.");
				}
			});
		}
		else
		{
			Debug.LogError("Social.localUser.authenticated : " + UnityEngine.Social.localUser.authenticated);
			CreateStartDialog();
			AssociateSNS("google", GooglePlayGames.PlayGamesPlatform.Instance.GetUserId());
		}
	}

	private void AssociateAppleGameCenter()
	{
		// Same flow as AssociateGooglePlay, using the Social local user id under the type apple.
		if (!UnityEngine.Social.localUser.authenticated)
		{
			mWaitingForAuth = true;
			UnityEngine.Social.localUser.Authenticate((bool success) => {
				CreateStartDialog();

				mWaitingForAuth = false;
				if (success)
				{
					Debug.Log("Auth Succeed.");
					AssociateSNS("apple", UnityEngine.Social.localUser.id);
				}
				else
				{
					Debug.LogError("Auth failed.");
				}
			});
		}
		else
		{
			Debug.LogError("Social.localUser.authenticated : " + UnityEngine.Social.localUser.authenticated);
			CreateStartDialog();
			AssociateSNS("apple", UnityEngine.Social.localUser.id);
		}
	}

	private IEnumerator AttendanceBonus()
	{
		// Collects the active bonuses not yet shown today, plus each one's user state, then hands
		// them to AttendanceManager.
		List<CGetLoginBonusListResponse> getLoginBonusList = new List<CGetLoginBonusListResponse>();
		Dictionary<string,CGetUserLoginBonus> getUserLoginBonus = new Dictionary<string, CGetUserLoginBonus>();
		int processindex = 0;
		bool compleate = false;

		// Records saved the last time all popups were closed, or null when none were saved.
		AttendanceManager.AttendanceData[] attedanceDatas = attendanceManager.ReadAttendanceJsonData();
		List<string> userBonusID = new List<string>();

		if(Configuration.Instance.getloginbonusList != null)
		{
			string loginBonusID;
			for(int i=0;i<Configuration.Instance.getloginbonusList.Length;i++)
			{
				//開催中のログインボーナスなら
				if(Configuration.Instance.getloginbonusList[i].startDate < System.DateTime.Now &&
					Configuration.Instance.getloginbonusList[i].endDate > System.DateTime.Now)
				{
					loginBonusID = Configuration.Instance.getloginbonusList[i].loginBonusId;

					if(attedanceDatas != null)
					{
						foreach(AttendanceManager.AttendanceData data in attedanceDatas)
						{
							if(loginBonusID == data.objectId)
							{
								// A bonus was shown today when the saved date and now share the
								// same yyyyMMdd day. A save at 23:59 checked at 00:01 differs, so
								// that bonus shows again.
								if(data.lastCheckDate.ToString("yyyyMMdd") == System.DateTime.Now.ToString("yyyyMMdd"))
								{
									processindex ++;
									compleate = true;
								}
							}
						}
						if(compleate)
						{
							compleate = false;
							continue;
						}
					}
					

					getLoginBonusList.Add(Configuration.Instance.getloginbonusList[i]);

					// loginBonusID is one variable shared by all iterations. The wait below keeps
					// it unchanged until the callback has stored the response under it.
					CServer.Instance.Attendance.GetUserLoginBonus(loginBonusID,r =>{

						CGetUserLoginBonus response = r as CGetUserLoginBonus;
						
						getUserLoginBonus.Add(loginBonusID,response);
						compleate = true;
						processindex ++;
					});
				}
				else
				{
					//loginbonusが存在しなかったとしても、リクエスト数に含める
					compleate = true;
					// Inactive bonuses still count toward processindex, so the final wait can
					// compare it with the full configured length.
					processindex ++;
				}

				// Waits one frame at a time until the bonus is skipped, counted, or answered by
				// the server, so the requests go out one at a time.
				while (!compleate)
				{
					yield return null;
				}

				//コンプリートフラグ初期化
				compleate = false;
			}

			// Each configured entry normally raises processindex once, so this wait ends when
			// every entry is accounted for.
			while(processindex != Configuration.Instance.getloginbonusList.Length)
			{
				yield return null;
			}

			// When every active bonus was already shown today, no popup opens.
			if(getLoginBonusList.Count != 0)
			{
				attendanceManager.InitAttendance(getLoginBonusList,getUserLoginBonus);
			}
		}
	}

	public void OpenGoogleLoginPopup()
	{
		Debug.Log("OpenGoogleLoginPopup()");
		// The popup is created once and reused, and Init runs on every open.
		if (googleLoginPopup == null)
		{
			googleLoginPopup = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/GooglePlayPopup") as GameObject);
		}

		googleLoginPopup.GetComponent<GooglePlayPopup>().Init();
	}

	public void OpenAppleLoginPopup()
	{
	}
}
