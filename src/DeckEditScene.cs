/*
 * Drives a deck-editing screen with three deck pages built from one template object. The party
 * loaded from the account is held in editSceneCharacterInventoryItem and edited there by manual
 * selection through deckEditInventory or by automatic selection within the account cost. Each edit
 * writes the party for the page in deckPageSelect.select and redraws that page's DeckEditInfo.
 * SaveDeck then flattens all three parties to id arrays, puts the edited party back on the account
 * and sends it with the main deck number to the server.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using Shield.Inventory;
using Shield.Dialog;

/// <summary>
/// Class : DeckEditScene
/// </summary>
public class DeckEditScene : BaseScene
{
	/// <summary>
	/// Every Deck Information
	/// </summary>
	public DeckEditInfo[] decks;

	/// <summary>
	/// BaseDeck Object
	/// </summary>
	public DeckInfo baseDeck;

	/// <summary>
	/// MainDeckLabelViewer Object
	/// </summary>
	public GameObject MainDeckLabelViewer;

	/// <summary>
	/// Scroll view that holds the decks
	/// </summary>
	public GameObject scrollView;

	/// <summary>
	/// Main deck Label Position
	/// </summary>
	Vector3 MainLabelPosition	= new Vector3(-138f, 442.23f, 0f);

	/// <summary>
	/// DeckEditInventory Object
	/// </summary>
	public DeckEditInventory deckEditInventory;

	/// <summary>
	/// Main Deck Number
	/// </summary>
	public int MainDeckNumber;

	/// <summary>
	/// DeckPageSelect Component
	/// </summary>
	public DeckPageSelect deckPageSelect;

	/// <summary>
	/// Party being edited in this scene
	/// </summary>
	public PartyInfo editSceneCharacterInventoryItem;

	/// <summary>
	/// Character's one card details
	/// </summary>
	public GameObject itemDetailObject;

	/// <summary>
	/// Save deck button
	/// </summary>
	[SerializeField]
	private UIButton saveDeckButton;

	/// <summary>
	/// Override OnEnable() Function
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		// itemDetailObject is set only by OnCharacterDetail before leaving for the detail scene,
		// so on coming back every deck is rebuilt from the edited party and the marker is cleared
		// so later enables skip the rebuild.
		if (itemDetailObject != null)
		{
			for (int index = 0; index < decks.Length; index++)
			{
				decks[index].InitDeck(editSceneCharacterInventoryItem.GetParty(index));
				decks[index].RefreshCostValue();
			}
			this.itemDetailObject = null;
		}
	}

	/// <summary>
	/// Start()
	/// </summary>
	public override void Start()
	{
		// The inventory is initialized before the base start and before the decks are built.
		deckEditInventory.Initialize();

		base.Start();

		editSceneCharacterInventoryItem = new PartyInfo (AccountManager.Instance.Account.party);

		this.InitDecks();
	}

	/// <summary>
	/// Init Decks Function
	/// </summary>
	private void InitDecks()
	{
		this.decks = new DeckEditInfo[3];
		// The template is switched on so its clones start active; while it is active,
		// SetMainDeckLabel plays no sound, so the initial label placement is silent.
		baseDeck.gameObject.SetActive(true);
		
		for (int i = 0; i < 3; ++i)
		{
			decks[i]	= (Instantiate(baseDeck.gameObject) as GameObject).GetComponent<DeckEditInfo>();
			decks[i].transform.parent	= scrollView.transform;
			// Pages sit 2000 units apart on the x axis: deck 0 at 0, deck 1 at 2000, deck 2 at
			// 4000.
			decks[i].transform.localPosition	= Vector3.right * 2000f * i;
			decks[i].transform.localScale	= Vector3.one;
			decks[i].deckNumber.text	= (i + 1).ToString();
			
			// Only non-empty parties are loaded, but every deck still gets its cost refreshed.
			if (editSceneCharacterInventoryItem.GetParty(i) != null)
				decks[i].InitDeck(editSceneCharacterInventoryItem.GetParty(i));
			
			decks[i].RefreshCostValue();
		}

		// The label is placed first, and MainDeckNumber is then set again from the account whether
		// or not placement succeeded.
		SetMainDeckLabel(AccountManager.Instance.Account.party.GetMainDeckNumber());
		MainDeckNumber	= AccountManager.Instance.Account.party.GetMainDeckNumber();

		deckPageSelect.UpdatePage(0);
		baseDeck.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// SetMainDeckLabel Function
	/// </summary>
	public void SetMainDeckLabel(int index)
	{
		if (!baseDeck.gameObject.activeSelf)
		{
			SoundManager.Instance.OKSoundPlay();
		}

		// A deck whose first slot has no template id has no leader and cannot become the main
		// deck; the label, MainDeckNumber and party stay unchanged.
		if (string.IsNullOrEmpty(editSceneCharacterInventoryItem.GetParty(index)[0].templateId))
		{
			new DialogTools("Warning", "SelectLeaderCharacter", DialogType.Alert);
			return;
		}
			
		// The label is parented under the first child of the chosen deck and then placed at a
		// fixed local offset, so it moves with that page.
		MainDeckLabelViewer.transform.parent = decks[index].gameObject.transform.GetChild(0);
		MainDeckLabelViewer.transform.localPosition = MainLabelPosition;

		MainDeckNumber   = index;
		editSceneCharacterInventoryItem.SetMainDeck(index);
	}

	/// <summary>
	/// Set All Character's Local Deck
	/// </summary>
	public void SetLocalDeck(GameObject empty = null)
	{
		CharacterInventoryItem[] selected	= deckEditInventory.thumbnail.GetSelectedCharacterList();

		// Slot 0 is the leader; a selection without it is rejected with an alert and nothing is
		// saved.
		if (selected[0] == null || string.IsNullOrEmpty(selected[0].characterId))
		{
			new DialogTools("Warning", "SelectLeaderCharacter", DialogType.Alert);
			return;
		}
		
		// The selection is written to the party for the current page, then that page alone is
		// redrawn and the inventory is hidden.
		editSceneCharacterInventoryItem.SaveParty(deckPageSelect.select, selected);
		decks[deckPageSelect.select].InitDeck(selected);
		decks[deckPageSelect.select].RefreshCostValue();
		
		deckEditInventory.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Open Inventory for All character
	/// </summary>
	public void OpenInventory()
	{
		SoundManager.Instance.OKSoundPlay();

		CharacterInventoryItem[] existingCharacters	= editSceneCharacterInventoryItem.GetParty(deckPageSelect.select);
		// Multi-select mode passes the whole current party so the inventory can show who is
		// already in it.
		deckEditInventory.isMultiSelect				= true;
		deckEditInventory.existingThumbnailList		= existingCharacters;

		deckEditInventory.gameObject.SetActive(true);
		deckEditInventory.RefreshInventory();
	}

	/// <summary>
	/// Open Inventory for One character
	/// </summary>
	/// <param name="characterId">Select Character ID</param>
	public void OpenInventoryForOne(string characterId)
	{
		SoundManager.Instance.OKSoundPlay();

		CharacterInventoryItem[] existingCharacters	= editSceneCharacterInventoryItem.GetParty(deckPageSelect.select);

		deckEditInventory.isMultiSelect				= false;
		deckEditInventory.existingThumbnailList		= existingCharacters;
		// The slot being replaced is found from the tapped character's id, and SetLocalDeck is
		// registered to apply the choice.
		deckEditInventory.selectedDeckIndex			= GetIndexByCharacterId(existingCharacters, characterId);
		deckEditInventory.SetSelectionEndDelegate(SetLocalDeck);

		deckEditInventory.gameObject.SetActive(true);
		deckEditInventory.RefreshInventory();
	}

	/// <summary>
	/// Get Index by Character ID
	/// </summary>
	/// <param name="selectedDeck">Character Data</param>
	/// <param name="characterId">Character's ID</param>
	private static int GetIndexByCharacterId(CharacterInventoryItem[] selectedDeck, string characterId)
	{
		// Empty slots are skipped; the first slot holding the same character id gives the index.
		for (int i = 0; i < selectedDeck.Length; ++i)
		{
			if (selectedDeck[i] != null && characterId == selectedDeck[i].characterId)
				return i;
		}

		// When no slot matches, characterId itself is parsed as an integer and returned as the
		// index.
		return int.Parse(characterId);
	}

	/// <summary>
	/// OnCharacterDetail Function
	/// </summary>
	public void OnCharacterDetail(GameObject card)
	{
		// Storing the card marks that OnEnable must rebuild the decks when this scene is shown
		// again.
		this.itemDetailObject	= card;

		// A leader card is checked first; other cards are read through MainCardFrame, and a card
		// with neither data leaves without changing scene.
		var leader	= card.GetComponent<LeaderCharacterComponent>();
		if (leader != null && leader.characterInfo != null)
		{
			SceneManager.Instance.SetCharacterDetailData(leader.characterInfo);
			SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
		}
		else 
		{
			var normal	= card.GetComponent<MainCardFrame>();
			if (normal != null && normal.characterInfo != null)
			{
				SceneManager.Instance.SetCharacterDetailData(normal.characterInfo);
				SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
			}
		}
	}

	/// <summary>
	/// Automatically choose a valid high-performance character
	/// </summary>
	public void AutoDeckMake()
	{
		SoundManager.Instance.OKSoundPlay();
		
		List<CharacterInventoryItem> autoCharacterList	= new List<CharacterInventoryItem>();
		
		Dictionary<string, CharacterData> characterDatas			= TableManager.Instance.GetTableTypeValue<CharacterData>();
		// Inventory characters are joined to the character table by template id, so any without a
		// table entry drop out; the rest are ranked by attack plus break attack, ties broken by
		// higher cost first.
		var characterInventoryItemsWithData	= AccountManager.Instance.Account.CharacterInventory.Values.
				Join(characterDatas, characterInventoryItem => characterInventoryItem.templateId, 
					characterData => characterData.Key, (characterInventoryItem, characterData) 
					=> new {characterInventoryItem, characterData}).OrderByDescending(a => 
						a.characterInventoryItem.attackDamage + a.characterData.Value.breakAttackDamage).
						ThenByDescending(a => a.characterData.Value.characterCost)
				.Select(a => a.characterInventoryItem).ToArray();
		
		int cumulativeCost = 0;
		// Greedy pick in ranked order, taking each character whose cost still fits the account
		// cost, up to four. With a limit of 10 and ranked costs 6, 5, 3, 2: 6 is taken (6), 5 is
		// skipped (11), 3 is taken (9), 2 is skipped (11), leaving two characters.
		foreach (CharacterInventoryItem characterInventoryItem in characterInventoryItemsWithData)
		{
			if (cumulativeCost + TableManager.Instance.GetDataByKey<CharacterData>(characterInventoryItem.templateId).characterCost <= AccountManager.Instance.Account.cost)
			{
				cumulativeCost	+= TableManager.Instance.GetDataByKey<CharacterData>(characterInventoryItem.templateId).characterCost;
				autoCharacterList.Add(characterInventoryItem);
				if (autoCharacterList.Count == 4)
					break;
			}
		}

		CharacterInventoryItem[] autoCharacterItems	= new CharacterInventoryItem[4];
		
		// Any unfilled places are padded with new empty items so the party always has four
		// entries.
		while (autoCharacterList.Count != autoCharacterItems.Length)
			autoCharacterList.Add(new CharacterInventoryItem());
		
		autoCharacterList.ToArray().CopyTo(autoCharacterItems, 0);
		editSceneCharacterInventoryItem.SaveParty(deckPageSelect.select, autoCharacterItems);
		
		decks[deckPageSelect.select].InitDeck(autoCharacterItems);
		decks[deckPageSelect.select].RefreshCostValue();
		
		deckEditInventory.gameObject.SetActive(false);
	}

	/// <summary>
	/// SaveDeck Function
	/// </summary>
	public void SaveDeck()
	{
		SoundManager.Instance.SoundEffectPlay("sound/SE_0006");
		// Nothing is saved while the main deck lacks a leader.
		if (SaveDeckMainDeckErrorCheck())
			return;
		
		List<string[]> allDeck	= new List<string[]>();
		
		for (int deckIndex = 0; deckIndex < 3; deckIndex++)
		{
			// Each party becomes an array of character ids, with null items or ids written as
			// empty strings so slot positions are kept.
			string[] deckId	= editSceneCharacterInventoryItem.
					GetParty(deckIndex).
					Select((characterInventoryItem) => 
				characterInventoryItem == null || characterInventoryItem.characterId == null 
					? string.Empty: characterInventoryItem.characterId).ToArray();
			allDeck.Add(deckId);
		}
		
		Debug.Log("AllDeck : "+LitJson.JsonMapper.ToJson(allDeck));

		// The button stays disabled until the server answers, blocking repeated saves; only an
		// error turns it back on.
		saveDeckButton.isEnabled = false;

		// The account takes the edited party before the server replies, and the error branch does
		// not undo this.
		AccountManager.Instance.Account.party   = editSceneCharacterInventoryItem;
		CServer.Instance.Deck.SaveAllDeck(MainDeckNumber , LitJson.JsonMapper.ToJson(allDeck), (CResponse r) =>
		{
			if (r.isError == false )
			{
			  	// On success the scene closes unless the previous scene was the lobby.
			  	if( !(SceneManager.Instance.GetLastScene() == SceneName.LOBBY ))
				{
					Close();
				}
			}
			else
			{
				saveDeckButton.isEnabled = true;
			}
		});
	}

	/// <summary>
	/// Save deck is deck main error check.
	/// </summary>
	/// <returns><c>true</c>, if deck main error check was saved, <c>false</c> otherwise.</returns>
	public bool SaveDeckMainDeckErrorCheck()
	{
		List<string> mainDeckId = new List<string>();
		mainDeckId =  editSceneCharacterInventoryItem.
								GetParty(MainDeckNumber).
								Select((characterInventoryItem) => 
						characterInventoryItem == null || string.IsNullOrEmpty(characterInventoryItem.characterId) 
						? string.Empty: characterInventoryItem.characterId).ToList();
		
		// Returns true, after showing an error dialog, when slot 0 of the main deck is empty;
		// false lets the save go ahead.
		if(string.IsNullOrEmpty(mainDeckId[0]))
		{
			GameObject	uiRoot	= Instantiate(Resources.Load("Prefabs/UI/Dialog_alert")) as GameObject;
			uiRoot.GetComponent<DialogBase>().Init("Error", "InvalidLeaderCharacter");
			
			return true;
		}
		return false;
	}
}
