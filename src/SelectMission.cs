/*
 * Runs the story mission picking flow. Awake asks the server for the event list and the stranger
 * friend list, and selects the starting tab. selectMission stores the episode, difficulty and AP
 * cost, then opens the companion panel. If the stranger list has not arrived yet, a coroutine
 * opens the panel when it does. Picking a friend leads to deck choice. OnSelectDeck checks the
 * leader, AP and inventories, fetches the deck, starts the mission, stores the choices in GameData
 * and moves to story mode.
 */
using UnityEngine;
using System.Collections;
using Shield;
using Dialog = Shield.Dialog;
using Story = Shield.Story;
using StoryLink = Shield.StoryLink;
public class SelectMission : BaseScene {

	/// <summary>
	/// Index 0 is the Normal tab and index 1 the Event tab, so at least two toggles are needed.
	/// </summary>
	[SerializeField] UIToggle[] toggles;
	[SerializeField] SelectDeck selectDeck;
    public GameObject missionList;
	public GameObject selectCompanion;
    
    private Shield.StoryLink.Struct.Episode selectedEpisode;
    public Shield.StoryLink.Struct.Episode SelectedEpisode{ get{ return this.selectedEpisode;}}
	public int consumeAP{ get;  private set;}
    private Shield.Story.Difficulty selectedDifficulty;
    public Shield.Story.Difficulty SelectedDifficulty{ get{ return this.selectedDifficulty;}}

	public enum TabType{ Normal,Event }
	/// <summary>
	/// Set to true when the stranger list has come back; a mission picked before that opens the
	/// companion panel only then.
	/// </summary>
	private bool getStrangerLIstComplate = false;
	/// <summary>
	/// Set on the first push made while the stranger list is still pending. Nothing here clears it,
	/// so later waiting selections push no handler.
	/// </summary>
	private bool selectmissionPushPop = false;
	void Awake(){

		CServer.Instance.Story.GetEventOpenList(res=>{
            if(res != null) StoryLink.StoryLinkManager.Instance.eventOpenList = res as GetEventOpenListResponse[];

		});

		// Runs in Awake, so startsActive is set before the toggles start.
		SetToggleStartingState(SceneManager.Instance.selectMissionlInitialTab);
		CServer.Instance.Friend.GetStrangerFriendList(r => {
			Debug.Log("Success get StrangerFriendList");
			getStrangerLIstComplate = true;
		});
		
	}
	public override void Start(){
		SceneManager.Instance.QuickBar.transform.localPosition = Vector3.zero;
		base.Start();
		// Tutorial flags are checked while the stored value, keyed by nickname, is below 255. A
		// missing key counts as 0.
		if(PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial" , 0) < 255)
			SelectionTutorialManager.Instance.CheckFlagState(this.gameObject);
	}

	private void SetToggleStartingState(TabType initialTab){
		switch(initialTab){
			case TabType.Normal:
			toggles[0].startsActive = true;
			toggles[1].startsActive = false;
			break;

			case TabType.Event:
			toggles[0].startsActive = false;
			toggles[1].startsActive = true;
			break;
		}
	}

	public void selectMission(Shield.StoryLink.Struct.Episode episode , Shield.Story.Difficulty difficulty , int consumeAP){
        this.selectedEpisode = episode;
        this.selectedDifficulty = difficulty;
		this.consumeAP = consumeAP;
		missionList.SetActive(true);

		// If the list is ready, the panel opens now. If not, the coroutine opens it once the flag
		// turns true.
		if(getStrangerLIstComplate == true){
			selectCompanion.SetActive(true);
			BackButtonManager.Instance.PushPopup(selectCompanion.gameObject ,CloseSelectCompanion);
		}
		else{
			StartCoroutine(CheckStartCompanion());
			if(selectmissionPushPop == false){
			selectmissionPushPop = true;
			BackButtonManager.Instance.PushPopup(selectCompanion.gameObject ,CloseSelectCompanion);
			}
		}
		selectDeck.SetTitle(episode , difficulty);
	}

	private IEnumerator CheckStartCompanion(){
		// Checks the flag once per frame.
		while(getStrangerLIstComplate == false){
			yield return null;
		}
		selectCompanion.SetActive(true);
	}
	public void OnSelectFriend(GameObject friendRow){
		missionList.SetActive(false);
		selectCompanion.SetActive(false);
		selectDeck.gameObject.SetActive(true);
		selectDeck.selectedCompanion = friendRow.GetComponent<FriendListItem>();
		selectDeck.InitDecks();
		BackButtonManager.Instance.PushPopup(selectDeck.gameObject ,CloseSelectDeck);
	}

    public void OnSelectDeck(GameObject button){
        int deckidx = selectDeck.GetComponentInChildren<PageSelect>().select;
		if(string.IsNullOrEmpty(AccountManager.Instance.Account.party.GetParty(deckidx)[0].templateId)){
			new Dialog.DialogTools("Warning" , "SelectLeaderCharacter" , Dialog.DialogType.Alert);
			return;
		}

        #region AP check
        // A cost above the maximum AP can never be paid, so it gets an alert. With maxAP 50 and
        // cost 60 the alert shows. With AP 10 of 50 and cost 20, the shortage popup shows instead.
        if(AccountManager.Instance.Account.maxAP < consumeAP){
            new Dialog.DialogTools(string.Empty , "APNotPlayLimitOver" , Dialog.DialogType.Alert);
            return;
        }
		if(AccountManager.Instance.Account.AP.Value < consumeAP){
			MakeAPShortagePopup();
			return;
		}
        #endregion

		#region Attack inventory check
		// Each inventory blocks the mission when its count is not below its maximum, characters
		// first, then accessories.
		if(AccountManager.Instance.Account.CharacterInventory.Count >= AccountManager.Instance.Account.inventory.characterInventoryMaxCount){
            new Dialog.DialogTools(dialogTitle:"InventoryFull", dialogText: "CardInventoryFull", type: Dialog.DialogType.ExtendInventory, inventoryType: Inventory.InventoryType.Character);
            return;
        }

        if(AccountManager.Instance.Account.AccessoryInventory.Count >= AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount){
            new Dialog.DialogTools(dialogTitle:"InventoryFull", dialogText: "AccessoryInventoryFull", type: Dialog.DialogType.ExtendInventory, inventoryType: Inventory.InventoryType.Accessory);
            return;
        }
		#endregion
        // Disabled while the requests run. Each failure path enables it again.
        button.GetComponentInChildren<UIButton>().isEnabled = false;
        CServer.Instance.Deck.GetDeck(deckidx,delegate(CResponse r) {
            if(!r.isError){
                CServer.Instance.Story.StartMission(this.selectedEpisode.episodeId , selectDeck.selectedCompanion.userId , (int)this.selectedDifficulty , deckidx ,this.selectedEpisode.questState , rr => {
					if(!rr.isError){
                        // The episode id is stored only after the server accepts the start.
                        PlayerPrefs.SetString("latestEpisodeId" , this.selectedEpisode.episodeId);
						CStartMission res = rr as CStartMission;
						GameData.Instance.Server_Data = res;
						GameData.Instance.Select_Party = deckidx;
						GameData.Instance.companionInfo = selectDeck.selectedCompanion;
						GameData.Instance.companionInfo.nickname.text = selectDeck.selectedCompanion.nickname.text;
						GameData.Instance.companionInfo.rank.GetComponent<UILabel>().text = selectDeck.selectedCompanion.rank.GetComponent<UILabel>().text;
						GameData.Instance.companionInfo.playTime.GetComponent<UILabel>().text = selectDeck.selectedCompanion.playTime.GetComponent<UILabel>().text;
						// The episode is marked as a story run at state OP, with the chosen
						// difficulty, for the story mode scene.
						selectedEpisode.storyModeState = Story.StoryModeState.OP;
                        selectedEpisode.selectedGame = StoryLink.Struct.SelectedGame.Story;
						GameData.Instance.selectedEpisode = selectedEpisode;
						GameData.Instance.selectedDifficulty = selectedDifficulty;
						SceneManager.Instance.GoTo(SceneName.STORYMODE);
						// The next scene is requested before this one pops its stack entries.
						CloseEnd();
					}else{
                        
                        foreach(CError error in rr.errors){
                            switch(error.code){
                                // Only APNotEnough shows a popup. Other error codes just enable
                                // the button again.
                                case "APNotEnough":
                                MakeAPShortagePopup();
                                break;
                            }
                        }
						
						button.GetComponentInChildren<UIButton>().isEnabled = true;
					}
                });
            }else{
                button.GetComponentInChildren<UIButton>().isEnabled = true;
            }
        });
    }

    void MakeAPShortagePopup(){
        GameObject popup = NGUITools.AddChild(transform.root.gameObject,ObjectLoader.Load("Prefabs/UI/APBPShortagePopup", false) as GameObject);
        popup.GetComponent<UIPanel>().depth = 50;
        popup.GetComponent<APBPShortagePopup>().Init(APBPShortagePopup.ShortageType.AP);
    }
    public void CloseSelectDeck(){
		BackButtonManager.Instance.PopPopup();
        foreach(Transform deckTransform in selectDeck.scrollView.transform){
            deckTransform.gameObject.SetActive(false);
        }
        // The deck panel closes and the companion panel shows again.
        selectDeck.gameObject.SetActive(false);
        selectCompanion.SetActive(true);
    }

    public void CloseSelectCompanion(){
		BackButtonManager.Instance.PopPopup();
        // Closing the companion panel shows the mission list again.
        selectCompanion.SetActive(false);
        missionList.SetActive(true);
    }

    void CloseEnd(){
        SceneManager.Instance.UIStack.Pop();
        Scissor.self.DestroyLastScissor();
        SceneManager.Instance.PopScene();
    }

	public override void Close(){
		base.Close();
	}
}
