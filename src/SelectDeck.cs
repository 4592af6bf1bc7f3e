/*
 * Runs the deck selection screen shown before a mission. One SetTitle overload fills the header
 * for a story episode, with a difficulty badge and the AP cost from MissionData. The other fills
 * it for a raid boss, with a battle badge and a fixed cost chosen by raid power. InitDecks builds
 * three deck copies once, and RefreshDeckInfo fills them from the account's parties plus the
 * selected companion. OnCharacterDetail opens a character detail scene, and OnEnable refreshes the
 * decks on the way back.
 */
using UnityEngine;
using Shield.Story;

public class SelectDeck : MonoBehaviour {

	private DeckInfo[] decks;
	
	public DeckInfo baseDeck;
	public CompanionInfo companionInfo;
	
	public GameObject scrollView;

	public FriendListItem selectedCompanion;

	public int currentDeck;

	[SerializeField]
	private UILabel episodeTitle;
	[SerializeField]
	private UILabel consumePoint;
	[SerializeField]
	private UISprite difficulty;
	[SerializeField]
	private AttributeViewer attributeViewer;
	
	[SerializeField]
	private UI2DSprite raidbossFace;
	[SerializeField]
	private UISprite saTuKyulJeon;
	[SerializeField]
	private RecursiveLocalize raidPowerTextLeft;
	[SerializeField]
	private RecursiveLocalize raidPowerTextRight;

	bool initDeckCheck = false;

	public void OnEnable()
	{
		// itemDetailObject is set only by OnCharacterDetail, so this refreshes when the screen
		// comes back from a detail view. Clearing it stops later enables from refreshing again,
		// and it needs the decks that InitDecks creates.
		if(itemDetailObject != null)
		{
			RefreshDeckInfo();
			itemDetailObject = null;
		}
	}

	public void SetTitle(Shield.StoryLink.Struct.Episode episode, Difficulty difficulty)
	{
		episodeTitle.text = episode.episodeName;
		
		string missionId = string.Empty;
		switch(difficulty)
		{
		case Difficulty.Normal:
			this.difficulty.spriteName = "normal";
			missionId = episode.missionIds.normal;
			break;
		case Difficulty.Hard:
			this.difficulty.spriteName = "hard";
			missionId = episode.missionIds.hard;
			break;
		case Difficulty.Ultimate:
			this.difficulty.spriteName = "ultimate";
			missionId = episode.missionIds.ultimate;
			break;
		}

		// Resizes the badge to fit the newly set sprite, based on its height.
		DimensionsTool.MakeDimensionsOnHeight(this.difficulty);

		// Weekly quests hide the difficulty badge, but the cost and attributes are still filled
		// in.
		if (episode.parent.parent.questState == QuestState.weekly)
		{
			this.difficulty.gameObject.SetActive(false);
		}
		
		MissionData data = TableManager.Instance.GetDataByKey<MissionData>(missionId);
		consumePoint.text = data.ConsumeAP.ToString();
		attributeViewer.SetAttributeData(data.propertyPreview);
	}

	public void SetTitle(Raidboss raidboss, Raidboss.RaidPower raidPower)
	{
		string missionId = string.Empty;
		episodeTitle.text = TableManager.Instance.GetDataByKey<EnemyData>(raidboss.templateId).displayName;
		
		switch(raidboss.RaidbossType)
		{
		case Raidboss.Type.Normal:
			saTuKyulJeon.spriteName = "battle1";
			break;
		case Raidboss.Type.Rare:
			saTuKyulJeon.spriteName = "battle2";
			break;
		}

		DimensionsTool.MakeDimensionsOnHeight(saTuKyulJeon);
		
		missionId = raidboss.raidbossId;

		// The cost is fixed per power (Normal 1, Power 3, FullPower 5), and the two text keys are
		// switched so that the labels relocalize.
		switch (raidPower)
		{
		case Raidboss.RaidPower.Normal:
			consumePoint.text = "1";
			raidPowerTextLeft.key = "NormalAttack";
			raidPowerTextRight.key = "SingleAttack";
			break;
		case Raidboss.RaidPower.Power:
			consumePoint.text = "3";
			raidPowerTextLeft.key = "PowerAttack";
			raidPowerTextRight.key = "DoubleAttack";
			break;
		case Raidboss.RaidPower.FullPower:
			consumePoint.text = "5";
			raidPowerTextLeft.key = "FullPowerAttack";
			raidPowerTextRight.key = "TripleAttack";
			break;
		}

		// The mission data is looked up with the boss templateId, the same key used for the enemy
		// name.
		MissionData data = TableManager.Instance.GetDataByKey<MissionData>(raidboss.templateId);
		attributeViewer.SetAttributeData(data.propertyPreview);
	}

	public void InitDecks()
	{
		// After the first call only the companion data and deck contents are refreshed, so the
		// three copies are created only once.
		if(initDeckCheck)
		{
			foreach (DeckInfo info in decks)
			{
				info.companionInfo.SetData(selectedCompanion);
			}
			RefreshDeckInfo();
			return;
		}
		Debug.Log("InitDecks()");
		decks = new DeckInfo[3];
		// The template is turned on before cloning so that the copies start active, and turned off
		// afterwards so that only the copies show.
		baseDeck.gameObject.SetActive(true);

		for(int i = 0; i < 3 ; i++)
		{
			decks[i] = ((GameObject)GameObject.Instantiate(baseDeck.gameObject)).GetComponent<DeckInfo>();
			decks[i].transform.parent = scrollView.transform;
			// Copies are 2000 units apart; for example, i = 1 sits at x = 2000 and is labelled
			// "2".
			decks[i].transform.localPosition = Vector3.right * 2000 * i;
			decks[i].transform.localScale = Vector3.one;
			
			decks[i].deckNumber.text = (i+1).ToString();
			decks[i].companionInfo.SetData(selectedCompanion);
		}

		RefreshDeckInfo();
		baseDeck.gameObject.SetActive(false);
		initDeckCheck = true;
	}
	
	private void RefreshDeckInfo()
	{
		Debug.Log("RefreshDeckInfo()");
		for(int i = 0; i < decks.Length; i++)
		{
			decks[i].gameObject.SetActive(true);
			// A deck whose party slot is null is shown but keeps its earlier contents.
			if(AccountManager.Instance.Account.party.GetParty(i) != null)
			{
				decks[i].InitDeck(AccountManager.Instance.Account.party.GetParty(i));

				// The total adds the companion leader's HP; for example, a deck with 1200 HP and a
				// 300 HP leader shows 1500.
				int totalHp = decks[i].getDeckTotalHP + selectedCompanion.leaderCharacter.characterInfo.HP;

				decks[i].totalHPLabel.text = totalHp.ToString();
			}
		}
	}

	public GameObject itemDetailObject;

	public void OnCharacterDetail(GameObject card)
	{
		// Stored so that OnEnable refreshes the decks on return. The card is checked for a leader
		// component first, then a main card frame; otherwise the selected companion's leader is
		// shown.
		itemDetailObject = card;
		if(card.GetComponent<LeaderCharacterComponent>() != null && card.GetComponent<LeaderCharacterComponent>().characterInfo != null)
		{
			SceneManager.Instance.SetCharacterDetailData(card.GetComponent<LeaderCharacterComponent>().characterInfo);
			SceneManager.Instance.GoTo (SceneName.CHARACTERDETAILINFO);
		}
		else if(card.GetComponent<MainCardFrame>() != null && card.GetComponent<MainCardFrame>().characterInfo != null)
		{
			SceneManager.Instance.SetCharacterDetailData(card.GetComponent<MainCardFrame>().characterInfo);
			SceneManager.Instance.GoTo (SceneName.CHARACTERDETAILINFO);
		}
		else
		{
			SceneManager.Instance.SetCharacterDetailData(selectedCompanion.leaderCharacter.characterInfo);
			SceneManager.Instance.GoTo (SceneName.CHARACTERDETAILINFO);
		}
	}
}
