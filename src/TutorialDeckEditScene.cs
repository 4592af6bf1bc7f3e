/*
 * Runs a step-by-step deck-edit tutorial on top of an editor for three party decks. Start prepares
 * the card inventory, wraps the account's party in an editable PartyInfo, builds three deck views
 * from a template and adds the TutorialCommon prefab before showing step one. Each tutorialN
 * method sets up a talk box, a dimmed back board and a lead arrow, then hooks one UI control so
 * the player must press it. FinishTutorial is handed to TutorialCommon as postEventDelegate; each
 * call advances currentTutorial by one and GotoNextTutorial dispatches the matching step. Deck
 * edits go through editSceneCharacterInventoryItem until SaveDeck assigns it to the account and
 * sends every deck to the server as JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Shield;
using Shield.Inventory;
using UniLinq;
using Shield.Dialog;

public class TutorialDeckEditScene : BaseScene {

	/// <summary>
	/// Three deck views filled by InitDecks, indexed by deck page 0 to 2 (the same index as
	/// deckPageSelect.select).
	/// </summary>
	public DeckEditInfo[] decks;
	/// <summary>
	/// Template cloned for each deck; it is active only while InitDecks clones it.
	/// </summary>
	public DeckInfo baseDeck;
	public GameObject MainDeckLabelViewer;
	public GameObject scrollView;
	public DeckEditInventory deckEditInventory;

	public int MainDeckNumber;
	public DeckPageSelect deckPageSelect;

	/// <summary>
	/// Party data that all edits in this scene go through; SaveDeck assigns it to the account.
	/// </summary>
	public PartyInfo editSceneCharacterInventoryItem;

	TutorialCommon tutorialCommon;

	[SerializeField]
	private GameObject EditButton;

	[SerializeField]
	private GameObject setLocalDeckButton;

	[SerializeField]
	private UIButton saveDeckButton;

	public enum TutorialState {
		NONE = 0,
		TUTORIAL1 = 1,
		TUTORIAL2 = 2,
		TUTORIAL3 = 3,
		TUTORIAL4 = 4,
		TUTORIAL5 = 5,
		TUTORIAL6 = 6,
		TUTORIAL7 = 7,
		TUTORIAL8 = 8,
		TUTORIAL9 = 9,
	}

	/// <summary>
	/// Current tutorial step; FinishTutorial raises it by one and GotoNextTutorial runs the
	/// matching method.
	/// </summary>
	public TutorialState currentTutorial = TutorialState.TUTORIAL1;

	// Use this for initialization
	public override void Start () {

		// カードスクロールビュー初期化
		deckEditInventory.Initialize();
		base.Start();
		// Must run before InitDecks, which reads every deck from this object.
		editSceneCharacterInventoryItem = new PartyInfo(AccountManager.Instance.Account.party);
		InitDecks();

		// Reset here so the tutorial always begins at step one, whatever value the inspector
		// holds.
		currentTutorial = TutorialState.TUTORIAL1;
		// TutorialCommonプレハブをシーンに追加
		GameObject obj = NGUITools.AddChild(this.gameObject, ObjectLoader.Load("prefabs/Tutorial/TutorialCommon", false) as GameObject);
		tutorialCommon = obj.GetComponent<TutorialCommon>();

		// Progress is recorded before the first step is shown.
		tutorialCommon.SaveTutorialProgress(4);
		tutorial1();
	}

	/// <summary>
	/// Local position of the main-deck label inside the first child of a deck view.
	/// </summary>
	private Vector3 MainLabelPosition = new Vector3(-138f, 442.23f, 0);

	// Update is called once per frame
	public override void Update () {
	}

	/// <summary>
	/// 次のチュートリアルを呼び出す
	/// </summary>
	private void GotoNextTutorial() {

		// NONE and any value past TUTORIAL9 match no case, so nothing runs for them.
		switch (currentTutorial) {
			case TutorialState.TUTORIAL1:
				tutorial1();
				break;
			case TutorialState.TUTORIAL2:
				tutorial2();
				break;
			case TutorialState.TUTORIAL3:
				tutorial3();
				break;
			case TutorialState.TUTORIAL4:
				tutorial4();
				break;
			case TutorialState.TUTORIAL5:
				tutorial5();
				break;
			case TutorialState.TUTORIAL6:
				tutorial6();
				break;
			case TutorialState.TUTORIAL7:
				tutorial7();
				break;
			case TutorialState.TUTORIAL8:
				tutorial8();
				break;
			case TutorialState.TUTORIAL9:
				tutorial9();
				break;
		}
	}

	/// <summary>
	/// The talk box and next-button setting apply only when talkBoxKey is non-empty, but
	/// FinishTutorial is always registered, so every step chains to the next one.
	/// </summary>
	private void SetBasicForceState(string talkBoxKey, string imageFileName, bool isNextButton) {

		if (!string.IsNullOrEmpty(talkBoxKey)) {
			tutorialCommon.ShowTalkBox(talkBoxKey, imageFileName, false);

			if (isNextButton) {
				tutorialCommon.ShowNextButton();
			} else {
				tutorialCommon.HideNextButton();
			}
		}

		tutorialCommon.postEventDelegate = FinishTutorial;
	}

	private void FinishTutorial() {
		// Integer step: TUTORIAL3 (3) becomes TUTORIAL4 (4); after TUTORIAL9 the value is 10,
		// which GotoNextTutorial ignores.
		currentTutorial = (TutorialState)((int)currentTutorial + 1);
		GotoNextTutorial();
		Debug.Log("currentTutorial : " + currentTutorial);
	}

	/// <summary>
	/// チュートリアル１
	/// </summary>
	private void tutorial1() {
		SetBasicForceState ("2023","party", true);
		tutorialCommon.CreateBackBoard (Vector3.zero,0,0);
		tutorialCommon.SetBackBoardAlpha (0.5f);
		// Step one ends only through the next button.
		tutorialCommon.SetNextButtonEvent(new EventDelegate(() => {
			tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// チュートリアル2
	/// </summary>
	private void tutorial2() {
		// Registers no next-button event of its own.
		SetBasicForceState ("2024","party", true);
		tutorialCommon.CreateBackBoard (Vector3.zero,0,0);
		tutorialCommon.SetBackBoardAlpha (0.5f);
	}

	/// <summary>
	/// チュートリアル3
	/// </summary>
	private void tutorial3() {
		SetBasicForceState ("2025",null, false);
		// Back board frames the edit button the player must press.
		tutorialCommon.CreateBackBoard (new Vector3 (1682f, 470f, 0f), 334, 145);
		tutorialCommon.CreateLeadObject (null, "leadobject:arrow:top:50:0:0", false);
		tutorialCommon.SetBackBoardAlpha (0.5f);
		// The handler opens the inventory, then finishes the step on TutorialCommon after 0.2
		// seconds through Invoke by method name.
		this.EditButton.GetComponent<UIButton> ().onClick.Add (new EventDelegate (() => {
			OpenInventory();
			tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// チュートリアル4
	/// </summary>
	private void tutorial4() {
		SetBasicForceState ("2026",null, false);
		tutorialCommon.SetTalkBoxPosition (0f, -180f);
		tutorialCommon.CreateBackBoard (new Vector3 (463f, 675f, 0f), 200, 160);
		tutorialCommon.CreateLeadObject (null, "leadobject:arrow:top:50:0:0", false);
		tutorialCommon.SetBackBoardAlpha (0.5f);

		// Steps four to six use items 1, 2 and 3, so the list needs at least four entries.
		List<GameObject> itemList = deckEditInventory.GetSelectedItemObjectList ();
		// The normal click and long-press handlers are cleared so only the tutorial handler below
		// selects this item.
		itemList [1].GetComponent<BaseElement>().RegisterOnClickDelegate (null);
		itemList [1].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList [1].GetComponent<LongTimePressButton> ().onClick.Add (new EventDelegate(() => {
			deckEditInventory.SelectItem(itemList[1]);
			// Back-board touches are ignored until the next step is shown.
			tutorialCommon.IgnoreBackBoardTouch(true);
			tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// チュートリアル5
	/// </summary>
	private void tutorial5() {
		SetBasicForceState ("2026",null, false);
		tutorialCommon.SetTalkBoxPosition (0f, -180f);
		// Each of steps four to six moves the back board 220 units right (463, 683, 903) to frame
		// the next item.
		tutorialCommon.CreateBackBoard (new Vector3 (683f, 675f, 0f), 200, 160);
		tutorialCommon.CreateLeadObject (null, "leadobject:arrow:top:50:0:0", false);
		tutorialCommon.SetBackBoardAlpha (0.5f);

		List<GameObject> itemList = deckEditInventory.GetSelectedItemObjectList ();
		itemList [2].GetComponent<BaseElement>().RegisterOnClickDelegate (null);
		itemList [2].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList [2].GetComponent<LongTimePressButton> ().onClick.Add (new EventDelegate(() => {
			deckEditInventory.SelectItem(itemList[2]);
			tutorialCommon.IgnoreBackBoardTouch(true);
			tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// チュートリアル6
	/// </summary>
	private void tutorial6() {
		SetBasicForceState ("2026",null, false);
		tutorialCommon.SetTalkBoxPosition (0f, -180f);
		tutorialCommon.CreateBackBoard (new Vector3 (903f, 675f, 0f), 200, 160);
		tutorialCommon.CreateLeadObject (null, "leadobject:arrow:top:50:0:0", false);
		tutorialCommon.SetBackBoardAlpha (0.5f);

		List<GameObject> itemList = deckEditInventory.GetSelectedItemObjectList ();
		itemList [3].GetComponent<BaseElement>().RegisterOnClickDelegate (null);
		itemList [3].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList [3].GetComponent<LongTimePressButton> ().onClick.Add (new EventDelegate(() => {
			deckEditInventory.SelectItem(itemList[3]);
			tutorialCommon.IgnoreBackBoardTouch(true);
			tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// チュートリアル7
	/// </summary>
	private void tutorial7() {
		SetBasicForceState ("2027",null, false);
		tutorialCommon.CreateBackBoard (new Vector3 (1760f, 79f, 0f), 244, 122);
		tutorialCommon.CreateLeadObject (null, "leadobject:arrow:top:50:0:0", false);
		tutorialCommon.SetBackBoardAlpha (0.5f);
		// Step seven ends when the player commits the selection with this button.
		this.setLocalDeckButton.GetComponent<ExtButton>().onClick.Add (new EventDelegate (() => {
			tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// チュートリアル8
	/// </summary>
	private void tutorial8() {
		SetBasicForceState ("2028",null, false);
		tutorialCommon.CreateBackBoard (new Vector3 (1682f, 66f, 0f), 409, 112);
		tutorialCommon.CreateLeadObject (null, "leadobject:arrow:top:50:0:0", false);
		tutorialCommon.SetBackBoardAlpha (0.5f);
		// Step eight ends on the save button, which SaveDeck also disables while a save is
		// pending.
		this.saveDeckButton.onClick.Add (new EventDelegate (() => {
			tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// チュートリアル9
	/// </summary>
	private void tutorial9() {
		// Last step; it only logs.
		Debug.Log ("Finish DeckEdit Tutorial.");
	}

	// デッキの初期化
	void InitDecks() {
		// The scene always edits exactly three decks.
		decks = new DeckEditInfo[3];

		// デッキの位置調整
		baseDeck.gameObject.SetActive(true);
		// Deck i sits at x = 2000 * i (0, 2000, 4000) in the scroll view, one page per deck.
		for (int i = 0; i < 3; i++) {
			decks[i] = (Instantiate(baseDeck.gameObject) as GameObject).GetComponent<DeckEditInfo>();

			decks[i].transform.parent = scrollView.transform;
			decks[i].transform.localPosition = Vector3.right * 2000 * i;
			decks[i].transform.localScale = Vector3.one;

			// デッキ番号
			decks[i].deckNumber.text = "" + (i + 1);

			// デッキ
			if (editSceneCharacterInventoryItem.GetParty(i) != null) {
				// Decks with no stored party keep the template's contents.
				decks[i].InitDeck(editSceneCharacterInventoryItem.GetParty(i));
			}
			
			// コスト値
			decks[i].RefreshCostValue();
			
		}

		// SetMainDeckLabel can return early with a warning, so MainDeckNumber is set again from
		// the account on the next line.
		SetMainDeckLabel(AccountManager.Instance.Account.party.GetMainDeckNumber());
		MainDeckNumber = AccountManager.Instance.Account.party.GetMainDeckNumber();

		baseDeck.gameObject.SetActive(false);
	}

	public void SetMainDeckLabel(int index) {
        // Slot 0 is the leader; with no leader template id, an alert shows and neither the label
        // nor the main deck changes.
        if (string.IsNullOrEmpty(editSceneCharacterInventoryItem.GetParty(index)[0].templateId))
		{
			new DialogTools("Warning", "SelectLeaderCharacter", DialogType.Alert);
			return;
		}

		// The label follows the chosen deck by becoming a child of that deck's first child.
		MainDeckLabelViewer.transform.parent = decks[index].gameObject.transform.GetChild(0);
		MainDeckLabelViewer.transform.localPosition = MainLabelPosition;
		MainDeckNumber = index;
		this.editSceneCharacterInventoryItem.SetMainDeck(index);
	}

	public void SetLocalDeck(GameObject empty = null)
	{
        // Slot 0 of the selection is the leader and must hold a character id.
        CharacterInventoryItem[] selectedDeck = this.deckEditInventory.thumbnail.GetSelectedCharacterList();
        if (selectedDeck[0] == null || string.IsNullOrEmpty(selectedDeck[0].characterId))
		{
			new DialogTools("Warning", "SelectLeaderCharacter", DialogType.Alert);
			return;
		}

        // The result is written to the deck on the selected page.
        this.editSceneCharacterInventoryItem.SaveParty(deckPageSelect.select, selectedDeck);
		// The deck view is rebuilt from the same selection just saved, then its cost is
		// recalculated.
		this.decks[deckPageSelect.select].InitDeck(selectedDeck);
		this.decks[deckPageSelect.select].RefreshCostValue();
		deckEditInventory.gameObject.SetActive(false);
	}

	public void OpenInventory()
	{
        // Multi-select mode shows the current page's party as already chosen, sorted by rank in
        // descending order after refreshing.
        CharacterInventoryItem[] selectedDeck = this.editSceneCharacterInventoryItem.GetParty(deckPageSelect.select);
		this.deckEditInventory.isMultiSelect = true;
		this.deckEditInventory.existingThumbnailList = selectedDeck;
		this.deckEditInventory.gameObject.SetActive(true);
		this.deckEditInventory.RefreshInventory();
        this.deckEditInventory.SortItemList(BaseInventory.Sort.Rank, BaseInventory.SortType.Descending);
	}

    public void OpenInventoryForOne(string characterId)
    {
        CharacterInventoryItem[] selectedDeck = this.editSceneCharacterInventoryItem.GetParty(deckPageSelect.select);
        // Single mode swaps one slot, which selectedDeckIndex names.
        this.deckEditInventory.isMultiSelect = false;
        this.deckEditInventory.existingThumbnailList = selectedDeck;
        this.deckEditInventory.selectedDeckIndex = GetIndexByCharacterId(selectedDeck, characterId);

        // When selection ends, SetLocalDeck saves the result to the current page.
        this.deckEditInventory.SetSelectionEndDelegate(this.SetLocalDeck);
        this.deckEditInventory.gameObject.SetActive(true);
        this.deckEditInventory.RefreshInventory();
    }

    /// <summary>
    /// Returns the first slot whose character id matches, e.g. ids ["a","b"] with "b" gives 1; with
    /// no match the id itself is parsed as an integer, so "2" gives 2 and a non-numeric id throws
    /// FormatException.
    /// </summary>
    private static int GetIndexByCharacterId(CharacterInventoryItem[] selectedDeck, string characterId)
    {
        for (int i = 0; i < selectedDeck.Length; ++i)
        {
            if (selectedDeck[i] != null && characterId == selectedDeck[i].characterId)
            {
                return i;
            }
        }
        return int.Parse(characterId);
    }

	public void SaveDeck() {
		// Returns at once when the main deck has no leader.
		if (this.SaveDeckMainDeckErrorCheck())
			return;
		
        var allDeck = new List<string[]>();
		for (int i = 0; i < 3; i++) {
            // Each slot becomes its character id or an empty string, so the payload looks like
            // [["c1","",""],["","",""],["","",""]].
            string[] array = (from characterInventoryItem in editSceneCharacterInventoryItem.GetParty(i)
                        select characterInventoryItem == null || characterInventoryItem.characterId == null ? string.Empty : characterInventoryItem.characterId).ToArray();
			allDeck.Add(array);
		}

        Debug.Log("AllDeck : " + JsonMapper.ToJson(allDeck));
        // Disabled to block repeat saves while the request runs; only an error response enables it
        // again.
        this.saveDeckButton.isEnabled = false;
		// The account takes the edited party before the server replies.
		AccountManager.Instance.Account.party = editSceneCharacterInventoryItem;
        CServer.Instance.Deck.SaveAllDeck(this.MainDeckNumber, JsonMapper.ToJson(allDeck), r =>
        {
            if (r.isError)
            {
                this.saveDeckButton.isEnabled = true;
            }
            else
            {
                // The scene closes after a successful save unless the previous scene was the
                // lobby.
                if (SceneManager.Instance.GetLastScene() != SceneName.LOBBY)
                    this.Close();
            }
        });
	}

	public bool SaveDeckMainDeckErrorCheck()
	{
		var errorCheck = new List<string>();
        // Main-deck slots become ids, with empty string for a null slot or an empty id.
        errorCheck = (from characterInventoryItem in this.editSceneCharacterInventoryItem.GetParty(this.MainDeckNumber)
						 select characterInventoryItem == null || string.IsNullOrEmpty(characterInventoryItem.characterId) ? string.Empty : characterInventoryItem.characterId).ToList<string>();
	
		// An empty leader slot shows an error dialog; true means the save must stop.
		if (errorCheck[0] == string.Empty || errorCheck[0] == null)
		{
			GameObject dialog = Instantiate (Resources.Load ("Prefabs/UI/Dialog_alert")) as GameObject;
			dialog.GetComponent<DialogBase> ().Init ("Error", "InvalidLeaderCharacter");
			return true;
		}
		return false;
	}
}
