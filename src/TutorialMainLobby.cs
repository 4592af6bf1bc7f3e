/*
 * Drives the tutorial version of the main lobby: it builds card frames, waits for login, loads the
 * main deck and then runs the tutorial step stored in the account's tutorialProgress. Awake builds
 * the frames and starts WaitNetwork, which polls once a second until the player is logged in; once
 * the character list and deck 0 have arrived, it calls Init. Init fills the cards, may redirect
 * after a battle or story scene, signals that loading is complete and picks a tutorial step. Each
 * step shows a talk box and a half-transparent back board and rewires one lobby button, so that
 * its click moves on to the next step or to a tutorial scene.
 */
using UnityEngine;
using Shield.EnumSet;

public class TutorialMainLobby : MonoBehaviour {

	public GameObject[] mainCardParents;
	public MainCardFrame[] mainCards;
	public Camera LobbyCamera;
	public GameObject enhanceMenu;
	public ScrollingGrid container;


	string cardFramePath = "Prefabs/UI/CardFrame/Card_Frame";
	string storyFramePath = "Prefabs/UI/CardFrame/Story_Frame";

	/// <summary>
	/// Incremented before the check, so the threshold of 1 is met on the first call and on every
	/// retry.
	/// </summary>
	int wait = 0;

	TutorialCommon tutorialCommon;
	EventDelegate warriorsTutorialDelegate;

	[SerializeField]
	GameObject WarriorsButton;
	[SerializeField]
	GameObject GachaButton;
	[SerializeField]
	GameObject DeckEditButton;
	[SerializeField]
	GameObject EnhancementButton;
	[SerializeField]
	GameObject LimitBreakButton;
	[SerializeField]
	GameObject PanelButton;
	public GameObject viewport;

	/// <summary>
	/// Holds only until InitTutorial overwrites it from the account's tutorialProgress.
	/// </summary>
	public TutorialState currentTutorial = TutorialState.DECKEDIT;

	void Awake () {
		if(DeviceSettings.IsTablet) {
			//  シーン遷移のときに必ず必要なので作る
			SceneManager.Instance.StartSceneName = "MainLobby";
			Scissor.self.DestroyScissor();
		}
		Scissor.self.UpdateResolution();

		// The frames must exist before WaitNetwork, because its callback reaches Init and
		// InitMainCards, which fill mainCards.
		SetCardFrameInfo ();
		WaitNetwork();
	}
	
	/// <summary>
	/// Set at the end of Init. It gates the refresh in OnEnable and makes InitTutorial choose the
	/// second part of the two-part steps.
	/// </summary>
	bool isInit;

	void OnEnable()	{
		// On the first enable isInit is still false, so setup is left to the network callback;
		// re-enabling later refreshes the cards and re-runs the tutorial step.
		if(isInit)  {
			InitMainCards();
			InitTutorial();
		}

		// Runs on every enable, including the first; the quick bar is only created after login, so
		// it may not exist yet.
		CServer.Instance.Common.GetInformation(_getReward =>
		{
			if (SceneManager.Instance.QuickBar != null)
				SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewInformationCount();
		});
	}

	void OnDisable() {
		if(viewport != null) { viewport.SetActive(false); }
	}


	void Init () {
		SceneManager.Instance.MainMenu = gameObject;
		SceneManager.Instance.currentMainCamera = gameObject.GetComponentInChildren<Camera>().camera;
		var party = AccountManager.Instance.Account.party.GetParty(0);

		InitMainCards();

		container.UpdateChildScale();
		// Returning from the game view or story mode clears the scene stack. The player then goes
		// to RAIDBOSS if the selected game was Raidboss or RaidData.met is set, and to normal
		// mission selection otherwise. The rest of Init still runs either way.
		if(SceneManager.Instance.GetLastScene() == SceneName.GAMEVIEW || 
			SceneManager.Instance.GetLastScene() == SceneName.STORYMODE){
			SceneManager.Instance.ClearSceneStack();
			if (GameData.Instance.selectedEpisode.selectedGame == Shield.StoryLink.Struct.SelectedGame.Raidboss || RaidData.Instance.met)
				SceneManager.Instance.GoTo(SceneName.RAIDBOSS);
			else
				SceneManager.Instance.GoTo(SceneName.SELECTMISSIONNORMAL);
		}

		SceneManager.Instance.LoadManager.LoadComplete();
		InitTutorial();
		isInit = true;
	}

	void InitTutorial() {
		// Removes any Warriors-button handler added by an earlier step, so re-running this after
		// OnEnable does not stack handlers.
		WarriorsButton.GetComponent<UIButton>().onClick.Remove(warriorsTutorialDelegate);

		currentTutorial = (TutorialState)AccountManager.Instance.Account.tutorialProgress;
		Debug.Log("tutorialprocess : " + currentTutorial);
		// A new TutorialCommon child is added on every call.
		GameObject tutorialCommonObj = NGUITools.AddChild(gameObject, ObjectLoader.Load("prefabs/Tutorial/TutorialCommon", isCache: false) as GameObject);
		tutorialCommon = tutorialCommonObj.GetComponent<TutorialCommon>();
		switch(currentTutorial) {
			case TutorialState.GACHA : 
				Gacha1();
				break;
			case TutorialState.DECKEDIT :
				DeckEdit1();
				break;

			case TutorialState.ENHANCEMENT :
				// ENHANCEMENT and LIMITBREAK have two parts: the first init highlights the
				// Warriors button first, while a re-init with isInit true goes straight to the
				// second part. BUNDLE, WEBVIEW and any value with no case show nothing.
				if(isInit) {
					Enhancement2();
				} else {
					Enhancement1();
				}
				break;
			case TutorialState.LIMITBREAK :
				if(isInit) {
					LimitBreak2();
				} else {
					LimitBreak1();
				}
				break;
			case TutorialState.ACHIEVEMENT :
				Achievement1();
				break;
			case TutorialState.BUNDLE :
				break;
			case TutorialState.WEBVIEW :
				break;
		}
	}
	
	/// <summary>
	/// Copies up to five main-deck entries into two slots each, x and x+5, so mainCards needs at
	/// least ten entries. A null entry, or one with an empty templateId, blanks both of its slots.
	/// Entries after the fifth are skipped, and if the deck has fewer than five entries, the
	/// remaining slots keep their old contents.
	/// </summary>
	public void InitMainCards() {
		AccountManager.Instance.Account.party.RefreshMainPartyInfo();
		int x = 0;
		foreach ( var Card in AccountManager.Instance.Account.party.GetMainDeck() ) {
			if( x < 5 ) {
				if( Card == null || string.IsNullOrEmpty(Card.templateId)) {
					mainCards[x].SetEmptyCard();
					mainCards[x+5].SetEmptyCard();
				} else {
					mainCards[x].SetCard(Card, true);
					mainCards[x+5].SetCard(Card, true);
				}
				x++;
			}
		}
	}
	
	/// <summary>
	/// Loads both frame prefabs once, then for each parent instantiates a story frame if its
	/// SetCardFrame type is WeeklyEvent and a card frame otherwise. Each frame is scaled by 0.7 and
	/// passed to SetCardProperty with the scrolling container. Any mainCards array set in the
	/// inspector is replaced.
	/// </summary>
	void SetCardFrameInfo () {
		mainCards = new MainCardFrame[mainCardParents.Length];
		object cardFrameObj = ObjectLoader.Load(cardFramePath, isCache: false);
		object storyFrameObj = ObjectLoader.Load (storyFramePath, isCache: false);

		for (int c = 0; c < mainCardParents.Length; c++) {
			if ( mainCardParents[c].GetComponent<SetCardFrame>().cardType == MainCardFrame.CardType.WeeklyEvent) {
				mainCards[c] = NGUITools.AddChild (mainCardParents[c], storyFrameObj as GameObject).GetComponent<MainCardFrame>();
				mainCards[c].gameObject.transform.localScale *= 0.7f;
			} else {
				mainCards[c] = NGUITools.AddChild (mainCardParents[c], cardFrameObj as GameObject).GetComponent<MainCardFrame>();
				mainCards[c].gameObject.transform.localScale *= 0.7f;
			}
			mainCardParents[c].GetComponent<SetCardFrame>().SetCardProperty(mainCards[c], container, true);
		}
	}


	public void OnCancle() {
		viewport.SetActive(true);
	}
	
	/// <summary>
	/// Retries itself every second through Invoke until the player is logged in. Only the chain
	/// from the character list to deck 0 leads to Init; decks 1 and 2, accessories and items are
	/// requested without being waited for.
	/// </summary>
	void WaitNetwork() {
		wait++;
		if(wait >= 1){
			if(AccountManager.Instance.isLogined) {
				CServer.Instance.Inventory.GetCharacterList(returnGetCharacterList =>  {
					CServer.Instance.Deck.GetDeck(0, returnGetDeck => {
						CharacterInventoryItem[] mainParty = AccountManager.Instance.Account.party.GetMainDeck();
						TimeManager.Instance.NormalSpeed();
						Init();
					});
				});
				CServer.Instance.Deck.GetDeck(1, returnGetDeck => {
				});
				CServer.Instance.Deck.GetDeck(2, returnGetDeck => {
				});
				CServer.Instance.Inventory.GetAccessoryList(returnGetAccessoryList => {});
				CServer.Instance.Inventory.GetItemList(returnGetItemList => {});

				// The quick bar is created right away rather than in the callback, so it already
				// exists when Init runs; on tablets it is raised by 182 units.
				GameObject QuickBarPrefab = Instantiate(ObjectLoader.Load("Prefabs/UI/QuickBar", isCache: false)) as GameObject;
				QuickBarPrefab.transform.parent = this.transform;
				QuickBarPrefab.transform.localScale = Vector3.one;
				if(DeviceSettings.IsTablet) {
					QuickBarPrefab.transform.localPosition = Vector3.up * 182f;
				}
				SceneManager.Instance.QuickBar = QuickBarPrefab;
			} else {
				Invoke("WaitNetwork", 1f);
			}
		}

	}

	public void EnhanceMenu() {
		if(enhanceMenu.activeSelf) {
			enhanceMenu.SetActive(false);
		} else {
			enhanceMenu.SetActive(true);
		}
	}

	/// <summary>
	/// Clears the talk box, lead objects and back board before the next step builds its own.
	/// </summary>
	public void FinishTutorial() {
		tutorialCommon.HideTalkBox();
		tutorialCommon.DestroyAllLeadObjects();
		tutorialCommon.DestroyBackBoard();
	}

	void Gacha1() {
		tutorialCommon.ShowTalkBox("2011");
		tutorialCommon.HideNextButton();
		if(DeviceSettings.IsTablet) {
			tutorialCommon.CreateBackBoard(new Vector3( 444.0f, -105.0f, 0.0f), 306, 131);
		} else {
			tutorialCommon.CreateBackBoard(new Vector3( 444.0f, 75.0f, 0.0f), 306, 131);
		}
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);

		// onClick is cleared so that only the tutorial handler runs. The handler disables the
		// collider and clears itself so a second tap cannot fire it, and the back board is removed
		// one second later.
		GachaButton.GetComponent<UIButton>().onClick.Clear();
		GachaButton.GetComponent<UIButton>().onClick.Add(
			new EventDelegate(delegate() {
				GachaButton.GetComponent<BoxCollider>().enabled = false;
				tutorialCommon.HideTalkBox();
				tutorialCommon.DestroyAllLeadObjects();
				tutorialCommon.Invoke("DestroyBackBoard", 1.0f);
				GachaButton.GetComponent<UIButton>().onClick.Clear();
				SceneManager.Instance.GoTo(SceneName.TUTORIALGACHA);
			})
		);
	}

	void DeckEdit1() {
		Debug.Log ("DeckEdit1()");
		tutorialCommon.ShowTalkBox("2021");
		tutorialCommon.HideNextButton();
		if(DeviceSettings.IsTablet) {
			tutorialCommon.CreateBackBoard(new Vector3( 145.0f, -105.0f, 0.0f), 272, 124);
		} else {
			tutorialCommon.CreateBackBoard(new Vector3( 145.0f, 75.0f, 0.0f), 272, 124);
		}
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);

		// The handler is kept in warriorsTutorialDelegate so InitTutorial can remove it. A click
		// ends this step, leaves a zero-size back board at half alpha and shows DeckEdit2 after
		// 0.3 s.
		WarriorsButton.GetComponent<UIButton>().onClick.Add(warriorsTutorialDelegate =
			new EventDelegate(delegate() {
				FinishTutorial();
				tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
				tutorialCommon.SetBackBoardAlpha(0.5f);
				Invoke("DeckEdit2", 0.3f);
			})
		);
	}

	void DeckEdit2() {
		Debug.Log ("DeckEdit2()");
		tutorialCommon.ShowTalkBox("2022");
		tutorialCommon.HideNextButton();
		tutorialCommon.CreateBackBoard(new Vector3( 1715.4f, 858.4f, 0.0f), 356, 84);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);

		DeckEditButton.GetComponent<UIButton>().onClick.Clear();
		DeckEditButton.GetComponent<UIButton>().onClick.Add(
			new EventDelegate(delegate() {
				tutorialCommon.HideTalkBox();
				tutorialCommon.DestroyAllLeadObjects();
				tutorialCommon.Invoke("DestroyBackBoard", 2.0f);
				SceneManager.Instance.GoTo(SceneName.TUTORIALDECKEDIT);
			})
		);
	}

	/// <summary>
	/// Same Warriors-button lead-in as DeckEdit1, but the click leads to Enhancement2.
	/// </summary>
	void Enhancement1 () {
		tutorialCommon.ShowTalkBox("2021");
		tutorialCommon.HideNextButton();
		if(DeviceSettings.IsTablet) {
			tutorialCommon.CreateBackBoard(new Vector3( 145.0f, -105.0f, 0.0f), 272, 124);
		} else {
			tutorialCommon.CreateBackBoard(new Vector3( 145.0f, 75.0f, 0.0f), 272, 124);
		}
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);

		WarriorsButton.GetComponent<UIButton>().onClick.Add(warriorsTutorialDelegate =
			new EventDelegate(delegate() {
				FinishTutorial();
				tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
				tutorialCommon.SetBackBoardAlpha(0.5f);
				Invoke("Enhancement2", 0.3f);
			})
		);
	}
	
	/// <summary>
	/// Points at the enhancement button, whose click opens the tutorial enhancement scene; the back
	/// board stays for 2 s after the click.
	/// </summary>
	void Enhancement2 () {
		tutorialCommon.ShowTalkBox("3011");
		tutorialCommon.HideNextButton();
		tutorialCommon.CreateBackBoard(new Vector3( 1715.4f, 753.4f, 0.0f), 356, 84);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);
		
		EnhancementButton.GetComponent<UIButton>().onClick.Clear();
		EnhancementButton.GetComponent<UIButton>().onClick.Add(
			new EventDelegate(delegate() {
				tutorialCommon.HideTalkBox();
				tutorialCommon.DestroyAllLeadObjects();
				tutorialCommon.Invoke("DestroyBackBoard", 2.0f);
				SceneManager.Instance.GoTo(SceneName.TUTORIALENHANCEMENT);
			})
		);
	}

	/// <summary>
	/// Same Warriors-button lead-in, ending in LimitBreak2.
	/// </summary>
	void LimitBreak1 () {
		tutorialCommon.ShowTalkBox("2021");
		tutorialCommon.HideNextButton();
		if(DeviceSettings.IsTablet) {
			tutorialCommon.CreateBackBoard(new Vector3( 145.0f, -105.0f, 0.0f), 272, 124);
		} else {
			tutorialCommon.CreateBackBoard(new Vector3( 145.0f, 75.0f, 0.0f), 272, 124);
		}
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);

		WarriorsButton.GetComponent<UIButton>().onClick.Add(warriorsTutorialDelegate =
			new EventDelegate(delegate() {
				FinishTutorial();
				tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
				tutorialCommon.SetBackBoardAlpha(0.5f);
				Invoke("LimitBreak2", 0.3f);
			})
		);
	}
	
	void LimitBreak2 () {
		tutorialCommon.ShowTalkBox("4011");
		tutorialCommon.HideNextButton();
		tutorialCommon.CreateBackBoard(new Vector3( 1715.4f, 648.4f, 0.0f), 356, 84);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);
		
		LimitBreakButton.GetComponent<UIButton>().onClick.Clear();
		LimitBreakButton.GetComponent<UIButton>().onClick.Add(
			new EventDelegate(delegate() {
				tutorialCommon.HideTalkBox();
				tutorialCommon.DestroyAllLeadObjects();
				tutorialCommon.Invoke("DestroyBackBoard", 2.0f);
				SceneManager.Instance.GoTo(SceneName.TUTORIALLIMITBREAK);
			})
		);
	}

	void Achievement1 () {
		// If the Card child sits left of x = -800, the first two Warriors ExtButton handlers are
		// run directly, as if the button had been pressed; at least two handlers must be
		// registered.
		if(transform.FindChild("Card").transform.localPosition.x < -800.0f) {
			WarriorsButton.GetComponent<ExtButton>().onClick[0].Execute();
			WarriorsButton.GetComponent<ExtButton>().onClick[1].Execute();
		}
		tutorialCommon.ShowTalkBox("5011");
		tutorialCommon.HideNextButton();
		tutorialCommon.CreateBackBoard(new Vector3( 246.0f, 770.0f, 0.0f), 450, 136);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0");
		tutorialCommon.SetBackBoardAlpha(0.5f);

		PanelButton.GetComponent<UIButton>().onClick.Clear();
		PanelButton.GetComponent<UIButton>().onClick.Add(
			new EventDelegate(delegate() {
				tutorialCommon.HideTalkBox();
				tutorialCommon.DestroyAllLeadObjects();
				tutorialCommon.Invoke("DestroyBackBoard", 2.0f);
				SceneManager.Instance.GoTo(SceneName.TUTORIALACHIEVEMENT);
			})
		);
	}
}
