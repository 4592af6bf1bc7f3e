/*
 * Runs a scripted limit-break tutorial on top of the limit-break screen, using a TutorialCommon
 * helper to show talk boxes, a dimmed back board and lead arrows for each step. Start loads the
 * helper and begins at the first step. Each step hooks one UI control (a next button, the
 * base-character button, the first inventory item, the first limit-break button or a Back button)
 * so that clicking it calls the helper's FinishTutorial. FinishTutorial is also handed to the
 * helper as postEventDelegate; it bumps currentTutorial and dispatches to the matching step
 * method. The real limit break still goes to the server: OnLimitBreakResponse starts the
 * material-move animation, EvolutionResult shows the result popup, and SeekObject restores the
 * screen and moves the seventh step on.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Shield;
using Shield.Inventory;
using Shield.SceneController.TutorialEnhance;

public class TutorialLimitBreakScene : BaseScene, IEvolutionEffect
{
	public enum TutorialState
	{
		NONE, 
		TUTORIAL1, 
		TUTORIAL2, 
		TUTORIAL3, 
		TUTORIAL4, 
		TUTORIAL5, 
		TUTORIAL6, 
		TUTORIAL7, 
		TUTORIAL8, 
		TUTORIAL9, 
	}

	/// <summary>
	/// Current step of the script; FinishTutorial advances it by one and GotoNextTutorial
	/// dispatches on its value.
	/// </summary>
	public TutorialLimitBreakScene.TutorialState currentTutorial = TutorialLimitBreakScene.TutorialState.TUTORIAL1;
	public TutorialMiniLimitBreakInventory miniInventory;
	/// <summary>
	/// Invisible input blocker that stays on from the limit-break request until the result screen
	/// is touchable again; SetBaseCharacterCard, SetScreenTouchable, CardReset and the error path
	/// all switch it off.
	/// </summary>
	public UnityEngine.GameObject miniInvenBlockingCover;
	[SerializeField]
	private UnityEngine.GameObject alphaZerominiInvenBlockingCover;
	public TutorialLimitBreakInventory inventory;
	public UnityEngine.GameObject selectedBaseCharacter;

	public MainCardFrame baseCharacterCard;
	public LimitBreakGoldCalculator goldViewer;
	public BaseCardInfoSetter baseCardInformation;

	public UnityEngine.GameObject limitBreakResultPopup;

	[SerializeField]
	private ExtButton[] buttonLimitBreak;

	public Color32[] normalColor;

	public UnityEngine.GameObject skipButton;
	/// <summary>
	/// Objects hidden during the limit-break animation and shown again by SeekObject; Start appends
	/// the QuickBar to the end of this list.
	/// </summary>
	public List<UnityEngine.GameObject> hideAndSeekObject;
	/// <summary>
	/// Built by HideObject with one sphere effect per material and handed to TutorialMaterialMove,
	/// so HideObject must run before that component is set up.
	/// </summary>
	private List<UnityEngine.GameObject> sphereEffectList;
	/// <summary>
	/// Level and slot limits from before the limit break; EvolutionResult shows them next to
	/// characterLimitBreakInfo, which holds the values after it.
	/// </summary>
	private CharacterLimitBreakInfo preCharacterLimitBreakInfo;
	private CharacterLimitBreakInfo characterLimitBreakInfo;
	private CharacterInventoryItem nextCharacterInventoryItem;
	/// <summary>
	/// Card position saved by HideObject before the animation moves the card; CardReset puts it
	/// back.
	/// </summary>
	private Vector3 baseMainCardFramePosition;

	private TutorialCommon tutorialCommon;

	[SerializeField]
	private UnityEngine.GameObject BaseCharacterButton;

	/// <summary>
	/// Limit-break buttons start disabled until a base character with enough gold and materials is
	/// chosen.
	/// </summary>
	private void Awake()
	{
		ButtonisEnabled(false);
	}

	/// <summary>
	/// When enabling, normalColor[i] is copied to button i's tween target widget, so normalColor
	/// needs at least as many entries as buttonLimitBreak. Disabling leaves colors unchanged.
	/// </summary>
	public void ButtonisEnabled(bool isEnabled)
	{
		for (int i = 0; i < (int)this.buttonLimitBreak.Length; i++)
		{
			if (isEnabled)
			{
				this.buttonLimitBreak[i].tweenTarget.GetComponent<UIWidget>().color = this.normalColor[i];
			}
			this.buttonLimitBreak[i].isEnabled = isEnabled;
		}
	}

	public override void Start()
	{
		inventory.Initialize();
		base.Start();
		baseCardInformation.SetBaseCardInformation(null);
		hideAndSeekObject.Add(SceneManager.Instance.QuickBar);
		this.currentTutorial = TutorialLimitBreakScene.TutorialState.TUTORIAL1;
		// Loads the TutorialCommon prefab and adds it as a child of this scene; every step method
		// depends on tutorialCommon being set here first.
		GameObject o = ObjectLoader.Load ("prefabs/Tutorial/TutorialCommon") as GameObject;
		GameObject go = NGUITools.AddChild(this.gameObject, o);
		this.tutorialCommon = go.GetComponent<TutorialCommon>();
		tutorialCommon.SaveTutorialProgress(6);

		// Runs the first step directly, because FinishTutorial only runs a step after incrementing
		// currentTutorial.
		tutorial1();
	}

	private void GotoNextTutorial()
	{
		// A value past TUTORIAL9, or NONE, matches no case and does nothing, so once the final
		// step has run, further advances have no effect.
		switch(this.currentTutorial) {
		case TutorialLimitBreakScene.TutorialState.TUTORIAL1:
			this.tutorial1();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL2:
			this.tutorial2();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL3:
			this.tutorial3();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL4:
			this.tutorial4();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL5:
			this.tutorial5();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL6:
			this.tutorial6();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL7:
			this.tutorial7();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL8:
			this.tutorial8();
			break;
		case TutorialLimitBreakScene.TutorialState.TUTORIAL9:
			this.tutorial9();
			break;
		}
	}

	/// <summary>
	/// A null or empty talkBoxKey shows no talk box and leaves the next button alone, as tutorial7
	/// relies on. postEventDelegate is set in every case.
	/// </summary>
	private void SetBasicForceState(string talkBoxKey, string imageFileName, bool isNextButton)
	{
		if(!string.IsNullOrEmpty(talkBoxKey)) 
		{
			this.tutorialCommon.ShowTalkBox(talkBoxKey, imageFileName, false);
			if(isNextButton)
				this.tutorialCommon.ShowNextButton();
			else
				this.tutorialCommon.HideNextButton();
		}
		this.tutorialCommon.postEventDelegate = FinishTutorial;
	}

	private void FinishTutorial()
	{
		// Example: after TUTORIAL3 it becomes TUTORIAL4 and tutorial4 runs next.
		this.currentTutorial += 1;
		this.GotoNextTutorial();
		Debug.Log ("currentTutorial : " + this.currentTutorial);
	}

	private void tutorial1()
	{
		this.SetBasicForceState("4012", "limitbreak", true);
		this.tutorialCommon.CreateBackBoard(UnityEngine.Vector3.zero, 0, 0);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		// The next-button handler is only attached here. tutorial2 and tutorial5 show the next
		// button but attach no handler of their own.
		this.tutorialCommon.SetNextButtonEvent(new EventDelegate(()=> {
					tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial2()
	{
		this.SetBasicForceState("4013", "limitbreak", true);
		this.tutorialCommon.CreateBackBoard(UnityEngine.Vector3.zero, 0, 0);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
	}

	private void tutorial3()
	{
		this.SetBasicForceState("4014", null, false);
		// Back board position and size values are screen-layout numbers that go straight to the
		// helper.
		this.tutorialCommon.CreateBackBoard(new UnityEngine.Vector3(268, 577, 0), 427, 586);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.BaseCharacterButton.GetComponent<ExtButton>().onClick.Add(new EventDelegate(()=> {
			tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial4()
	{
		this.SetBasicForceState("4015", null, false);
		this.tutorialCommon.CreateBackBoard(new UnityEngine.Vector3(243, 685, 0), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		// Requires at least one selected item object, or indexing the first one throws.
		List<GameObject> itemList = inventory.GetSelectedItemObjectList();
		// Removes the item's normal click and long-press handlers so that only the handler added
		// below runs.
		itemList[0].GetComponent<BaseElement>().RegisterOnClickDelegate(null);
		itemList[0].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList [0].GetComponent<LongTimePressButton> ().onClick.Add(new EventDelegate(()=> {
			// Does the selection by hand, because the item's own click delegate was cleared above.
			inventory.SelectItem(itemList[0]);
			tutorialCommon.IgnoreBackBoardTouch(true);
			tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial5()
	{
		this.SetBasicForceState("4016", null, true);
		this.tutorialCommon.SetTalkBoxPosition(0,-150);
		// Back board touches are ignored in this step, and tutorial4 sets the same, so taps
		// outside the highlight don't block input.
		this.tutorialCommon.CreateBackBoard(new UnityEngine.Vector3(1296, 571, 0), 1152, 590);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.tutorialCommon.IgnoreBackBoardTouch(true);
	}

	private void tutorial6()
	{
		this.SetBasicForceState("4017", null, false);
		this.tutorialCommon.CreateBackBoard(new UnityEngine.Vector3(1649, 113, 0), 476, 198);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.buttonLimitBreak[0].onClick.Add(new EventDelegate(()=> {
			tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial7()
	{
		// No talk box in this step. SeekObject ends it once the result popup calls back.
		this.SetBasicForceState(null, null, false);
		this.tutorialCommon.CreateBackBoard(UnityEngine.Vector3.zero, 0, 0);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
	}

	private void tutorial8()
	{
		this.SetBasicForceState("4018", null, false);
		this.tutorialCommon.CreateBackBoard(new UnityEngine.Vector3(1838, 989, 0), 132, 132);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:bottom:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		// hideAndSeekObject must have at least nine entries. Because Start appends the QuickBar,
		// index 8 is the QuickBar when eight objects are set in the inspector.
		this.hideAndSeekObject[8].transform.FindChild("UserResources/Grid/Back").GetComponent<ExtButton>().onClick.Add(new EventDelegate(()=> {
			tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial9()
	{
		Debug.Log ("Finish LimitBreak Tutorial.");
	}

	public void EvolutionButton()
	{
		// An invisible cover blocks input while the request is pending. OnLimitBreakResponse
		// removes it on error, and SetScreenTouchable or CardReset removes it after success.
		alphaZerominiInvenBlockingCover.SetActive(true);
		this.ButtonisEnabled(false);
		if(this.DetermineLimitBreakEnable())
		{
			CharacterInventoryItem characterInventoryItemByName = this.baseCharacterCard.characterInfo;
			// Saves the character's limits before the server changes them: current level, max
			// level for its template and current limit-break count, accessory slot count and
			// template max slots.
			this.preCharacterLimitBreakInfo = new CharacterLimitBreakInfo(characterInventoryItemByName.level, CharacterLimitBreak.getMaxLevel(characterInventoryItemByName.templateId, characterInventoryItemByName.limitBreakCount), characterInventoryItemByName.accessorySlot, CharacterLimitBreak.getMaxSlot(characterInventoryItemByName.templateId));
			// The selected object's name identifies the character, both in this request and in
			// CardReset's inventory lookup.
			string name = this.selectedBaseCharacter.name;
			CServer.Instance.Character.CharacterLimitBreak(name, this.miniInventory.GetMaterialItemDataArray(), new System.Action<CResponse>(this.OnLimitBreakResponse));
		}
	}

	public void SkipButtonActivate()
	{
		this.skipButton.SetActive(true);
	}

	public void HideSkipButton()
	{
		this.skipButton.SetActive(false);
	}

	public void SelectBaseCharacter()
	{
		this.inventory.TurnOnInventory();
		this.inventory.SetSelectionEndDelegate(new BaseInventory.SelectionEndDelegate(this.AfterSelection));
	}

	/// <summary>
	/// A null selection disables the limit-break buttons and leaves the current card shown.
	/// Otherwise the card and material requirements are shown first, so the gold and material
	/// checks see the new character.
	/// </summary>
	public void AfterSelection(GameObject selectedObject)
	{
		this.selectedBaseCharacter = selectedObject;
		if(selectedObject != null)
		{
			CharacterInventoryItem characterInventoryItem = selectedObject.GetComponent<CharacterElement>().frameMaker.character;
			this.SetBaseCharacterCard(characterInventoryItem);
			this.SetMaterialItem(characterInventoryItem);
			this.ButtonisEnabled(this.DetermineLimitBreakEnable());
		}
		else
		{
			this.ButtonisEnabled(false);
		}
	}

	public void HideObject()
	{
		this.baseMainCardFramePosition = this.baseCharacterCard.transform.localPosition;
		this.sphereEffectList = new List<GameObject>();
		using(List<GameObject>.Enumerator enumerator = this.miniInventory.GetMaterialObjectList().GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				// Each material gets its own holder under the base card. The material and its
				// sphere effect are both parented to that holder, so they move together during the
				// animation.
				GameObject holder = NGUITools.AddChild(this.baseCharacterCard.gameObject);
				current.transform.parent = holder.transform;
				// Deactivating and reactivating the material runs its OnDisable and OnEnable again
				// after the reparent.
				current.SetActive(false);
				current.SetActive(true);
				GameObject sphereEffect = UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereEffect")) as GameObject;
				sphereEffect.transform.parent = holder.transform;
				sphereEffect.transform.localScale = Vector3.one;
				this.sphereEffectList.Add(sphereEffect);
			}
		}
		using(List<GameObject>.Enumerator enumerator2 = this.hideAndSeekObject.GetEnumerator())
		{
			while(enumerator2.MoveNext())
			{
				GameObject current2 = enumerator2.Current;
				current2.SetActive(false);
			}
		}
	}

	public void EvolutionResult()
	{
		this.limitBreakResultPopup = (UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/LimitBreakResult")) as GameObject);
		LimitBreakResult component = this.limitBreakResultPopup.GetComponent<LimitBreakResult>();
		// SeekObject is passed as the popup's end callback, so the screen is restored only after
		// the result popup ends.
		component.Create(this.preCharacterLimitBreakInfo, this.characterLimitBreakInfo, new LimitBreakResult.EnhanceEnd(this.SeekObject));
		// Input stays blocked for one more second after the popup appears.
		base.Invoke("SetScreenTouchable", 1f);
	}

	public void SetScreenTouchable()
	{
		this.alphaZerominiInvenBlockingCover.SetActive(false);
	}

	public void SeekObject()
	{
		using(List<GameObject>.Enumerator enumerator = this.hideAndSeekObject.GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				current.SetActive(true);
			}
		}
		// Removes the animation object and the move component added in OnLimitBreakResponse, so
		// the next limit break starts with a fresh component.
		UnityEngine.Object.Destroy(base.GetComponent<TutorialMaterialMove>().EnhanceEffectAnimation);
		UnityEngine.Object.Destroy(base.GetComponent<TutorialMaterialMove>());
		this.CardReset();
		// Reloads requirements from the card's current character info after CardReset set the gold
		// view to zero materials.
		this.SetMaterialItem(this.baseCharacterCard.characterInfo);
		this.ButtonisEnabled(this.DetermineLimitBreakEnable());
		// Ends the seventh step only when the limit break finished during it, which moves the
		// script to tutorial8.
		if(this.currentTutorial == TutorialLimitBreakScene.TutorialState.TUTORIAL7)
		{
			this.tutorialCommon.FinishTutorial();
		}
	}

	public void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true)
	{
		this.baseCharacterCard.SetCard(enhancedCharacter, activeValue);
	}

	public void CardReset()
	{
		this.inventory.itemSelector.AllClear();
		this.miniInvenBlockingCover.SetActive(false);
		this.alphaZerominiInvenBlockingCover.SetActive(false);
		// Uses the account inventory's copy of the character, found by the selected object's name,
		// so the card and info show the post-limit-break values.
		CharacterInventoryItem characterInventoryItemByName = AccountManager.Instance.Account.inventory.FindCharacter(this.selectedBaseCharacter.name);
		this.inventory.RefreshElement(characterInventoryItemByName);
		this.baseCharacterCard.UpdateDepth(3);
		this.baseCardInformation.SetBaseCardInformation(characterInventoryItemByName);
		UnityEngine.Object.Destroy(this.baseCharacterCard.GetComponent<Animator>());
		UnityEngine.Object.Destroy(this.limitBreakResultPopup);
		this.baseCharacterCard.transform.localPosition = this.baseMainCardFramePosition;
		// Restores the card's resting scale of 0.92 after the animation.
		this.baseCharacterCard.transform.localScale = UnityEngine.Vector3.one * 0.92f;
		this.goldViewer.CalculateGold(characterInventoryItemByName, 0);
		// Turns back on the card collider that OnLimitBreakResponse switched off.
		this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = true;
	}

	public void SetBaseCharacterCard(CharacterInventoryItem baseCharacter)
	{
		this.baseCharacterCard.gameObject.SetActive(true);
		this.baseCharacterCard.SetCard(baseCharacter, true);
		this.baseCharacterCard.UpdateDepth(3);
		this.alphaZerominiInvenBlockingCover.SetActive(false);
		this.baseCardInformation.SetBaseCardInformation(baseCharacter);
		this.miniInvenBlockingCover.SetActive(false);
	}

	public void SetMaterialItem(CharacterInventoryItem baseCharacter)
	{
		// The template's limit-break conditions set both the required materials and the gold cost.
		// Example: three conditions give CalculateGold(character, 3).
		CharacterData.LimitBreakCondition[] limitBreakCondition = TableManager.Instance.GetDataByKey<CharacterData>(baseCharacter.templateId).limitBreakCondition;
		this.miniInventory.SetMaterialItem(limitBreakCondition);
		this.goldViewer.CalculateGold(baseCharacter, limitBreakCondition.Length);
	}

	private bool DetermineLimitBreakEnable()
	{
		// Both enough gold and enough materials are required; either one alone keeps the buttons
		// disabled.
		return this.goldViewer.IsEnoughGold() && this.miniInventory.enoughAmount;
	}

	public void EffectAnimationSkip()
	{
		base.GetComponent<TutorialMaterialMove>().SkipEnhanceEffectAnimation();
	}

	public override void Close()
	{
		base.Close();
	}

	private void OnLimitBreakResponse(CResponse r)
	{
		if(!r.isError)
		{
			this.tutorialCommon.DestroyBackBoard();
			this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = false;
			// The first element of the response's "result" array is read as the updated character.
			JsonData jsonData = r.json.FirstArrayData("result");
			this.nextCharacterInventoryItem = JsonMapper.ToObject<CharacterInventoryItem>(jsonData.ToJson());
			
			this.characterLimitBreakInfo = new CharacterLimitBreakInfo(this.nextCharacterInventoryItem.level, CharacterLimitBreak.getMaxLevel(this.nextCharacterInventoryItem.templateId, this.nextCharacterInventoryItem.limitBreakCount), this.nextCharacterInventoryItem.accessorySlot, CharacterLimitBreak.getMaxSlot(this.nextCharacterInventoryItem.templateId));
			// HideObject has to come before the component setup below, because it builds
			// sphereEffectList and hides the surrounding UI.
			this.HideObject();

			TutorialMaterialMove component = base.gameObject.AddComponent<TutorialMaterialMove>();
			component.enhanceMaterials = this.miniInventory.GetMaterialObjectList().ToArray();
			component.enhanceTargetCardFrame = this.baseCharacterCard.gameObject;
			component.sphereEffectList = this.sphereEffectList;
			component.EnhanceEffectAnimation = (UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/LimitBreakEffect")) as UnityEngine.GameObject);
			component.SkipButtonActivate = new TutorialMaterialMove.SkipButton(this.HideSkipButton);
			component.CardUpdateCall = new TutorialMaterialMove.CardUpdate(this.CardUpdate);
			
			// Keeps input blocked while the animation plays.
			alphaZerominiInvenBlockingCover.SetActive(true);
		}
		else
		{
			// On a server error the buttons come back and the cover is removed, so the player can
			// retry.
			this.ButtonisEnabled(true);
			alphaZerominiInvenBlockingCover.SetActive(false);
		}
	}
}
