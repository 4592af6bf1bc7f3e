/*
 * Runs a scripted, step-by-step tutorial on an enhancement scene where the player picks a base
 * character and material characters, then has the server consume the materials to enhance the
 * base. currentTutorial selects which tutorialN method GotoNextTutorial runs. Each step shows a
 * talk box and a backboard with a rectangle and arrow, and hooks a click on one control so that it
 * calls tutorialCommon.FinishTutorial. SetBasicForceState registers FinishTutorial as the helper's
 * post-event callback; that method increments the state and dispatches the next step. The
 * inventory selection callbacks fill selectedBaseCharacter and materialCharacterList.
 * EvolutionButton leads to SelectOk's server call, HideObject and a TutorialMaterialMove
 * animation, and SeekObject later restores the scene and calls CardReset to remove the consumed
 * materials.
 */
using LitJson;
using Shield;
using Shield.Dialog;
using Shield.Inventory;
using Shield.SceneController.TutorialEnhance;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class TutorialEnhancement : BaseScene, IEvolutionEffect
{
	/// <summary>
	/// Starts at TUTORIAL1. FinishTutorial advances it with ++, so the enum's declaration order is
	/// the step order.
	/// </summary>
	public TutorialEnhancement.TutorialState currentTutorial = TutorialEnhancement.TutorialState.TUTORIAL1;

	private bool activeTutorial3 = true;

	/// <summary>
	/// One-shot flag for Update, so the mini inventory's init completion triggers
	/// tutorialCommon.FinishTutorial only once.
	/// </summary>
	private bool activeTutorial4 = true;

	[SerializeField]
	private TutorialMiniEnhancementInventory miniInventory;

	[SerializeField]
	private GameObject miniInvenBlockingCover;

	/// <summary>
	/// Input-blocking cover. It is shown during the confirm dialog, the server call and the
	/// animation. SelectNo, a server error, SetScreenTouchable, CardReset and SetBaseCharacterCard
	/// hide it again.
	/// </summary>
	[SerializeField]
	private GameObject alphaZerominiInvenBlockingCover;

	[SerializeField]
	private TutorialEnhancementInventory inventory;

	[SerializeField]
	private GameObject selectedBaseCharacter;

	[SerializeField]
	private MainCardFrame baseCharacterCard;

	/// <summary>
	/// Material objects from the enhancement inventory. Their GameObject names are sent to the
	/// server as character ids, and RefreshSelectedMaterialList rebuilds the list from the item
	/// selector.
	/// </summary>
	private List<GameObject> materialCharacterList;

	[SerializeField]
	private EnhanceSkillLevelUp skillUpArrow;

	[SerializeField]
	private EnhanceGoldCalculator goldViewer;

	[SerializeField]
	private BaseCardInfoSetter baseCardInformation;

	private GameObject enhanceResultPopup;

	[SerializeField]
	private ExtButton[] buttonEnhance;

	/// <summary>
	/// Parallel to buttonEnhance by index, so it needs at least one entry per button.
	/// </summary>
	public Color32[] normalColor;

	public GameObject skipButton;

	/// <summary>
	/// Hidden while the enhance animation plays and shown again afterwards. Start appends the
	/// QuickBar, and tutorial14 reads index 9, so the list's order and length matter.
	/// </summary>
	public List<GameObject> hideAndSeekObject;

	private List<GameObject> sphereEffectList;

	/// <summary>
	/// Stats from before enhancement; paired with characterInfo to build the result popup.
	/// </summary>
	private CharacterEnhanceInfo preCharacterInfo;

	private CharacterEnhanceInfo characterInfo;

	private CharacterInventoryItem nextCharacterInventoryItem;

	/// <summary>
	/// Card position saved by HideObject before the animation moves the card; CardReset puts it
	/// back.
	/// </summary>
	private Vector3 baseMainCardFramePosition;

	private TutorialEnhancement.SelectionMode mode;

	private TutorialCommon tutorialCommon;

	[SerializeField]
	private GameObject SelectButtonInEnhancementInventory;

	[SerializeField]
	private GameObject BaseCharacterButton;

	private string baseCharacterId;

	/// <summary>
	/// Sets every enhance button on or off. The stored normal color is written back only when
	/// enabling; disabling leaves the widget color alone.
	/// </summary>
	public void ButtonisEnabled(bool isEnabled)
	{
		for (int i = 0; i < this.buttonEnhance.Length; i++)
		{
			if (isEnabled)
			{
				this.buttonEnhance[i].tweenTarget.GetComponent<UIWidget>().color = this.normalColor[i];
			}
			this.buttonEnhance[i].isEnabled = isEnabled;
		}
	}

	/// <summary>
	/// Wires the inventory callbacks before Start runs, so selections are routed here from the
	/// first frame.
	/// </summary>
	private void Awake()
	{
		this.mode = TutorialEnhancement.SelectionMode.SelectBaseCharacter;
		this.ButtonisEnabled(false);
		// Ending a base selection in the inventory calls SetBaseCharacterCard with the chosen
		// object.
		this.inventory.SetSelectionEndDelegate(new TutorialEnhancementInventory.SelectionEndDelegate(this.SetBaseCharacterCard));
		this.miniInventory.onClickDelegate = (new BaseMiniInventory.OnClickDelegate(this.SelectMaterialCharacter));
		this.materialCharacterList = new List<GameObject>();
	}

	/// <summary>
	/// The inventory is initialized before base.Start. The TutorialCommon helper is created as a
	/// child of this scene before the first step needs it.
	/// </summary>
	public override void Start()
	{
		this.inventory.Initialize();
		base.Start();
		this.baseCardInformation.SetBaseCardInformation(null);
		this.hideAndSeekObject.Add(SceneManager.Instance.QuickBar);
		this.currentTutorial = TutorialEnhancement.TutorialState.TUTORIAL1;
		GameObject gameObject = base.gameObject.AddChild(ObjectLoader.Load("prefabs/Tutorial/TutorialCommon", false) as GameObject);
		this.tutorialCommon = gameObject.GetComponent<TutorialCommon>();
		this.tutorialCommon.SaveTutorialProgress(5);
		// Runs step 1 directly, since currentTutorial was just set to TUTORIAL1.
		this.tutorial1();
	}

	/// <summary>
	/// Polls each frame until the mini inventory reports completed initialization, then calls the
	/// helper's FinishTutorial and clears the flag so this happens once.
	/// </summary>
	public override void Update()
	{
		if (this.miniInventory.isInitCompleted && this.activeTutorial4)
		{
			this.tutorialCommon.FinishTutorial();
			this.activeTutorial4 = false;
		}
	}

	/// <summary>
	/// Runs the step matching currentTutorial. NONE, and any value past TUTORIAL15 reached by
	/// repeated increments, match no case and do nothing.
	/// </summary>
	private void GotoNextTutorial()
	{
		switch (this.currentTutorial)
		{
		case TutorialEnhancement.TutorialState.TUTORIAL1:
			this.tutorial1();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL2:
			this.tutorial2();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL3:
			this.tutorial3();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL4:
			this.tutorial4();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL5:
			this.tutorial5();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL6:
			this.tutorial6();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL7:
			this.tutorial7();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL8:
			this.tutorial8();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL9:
			this.tutorial9();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL10:
			this.tutorial10();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL11:
			this.tutorial11();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL12:
			this.tutorial12();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL13:
			this.tutorial13();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL14:
			this.tutorial14();
			break;
		case TutorialEnhancement.TutorialState.TUTORIAL15:
			this.tutorial15();
			break;
		}
	}

	/// <summary>
	/// An empty or null key leaves the talk box and next button untouched, but the post-event
	/// callback is set on every call. For example, tutorial13 passes null and still gets
	/// FinishTutorial as its callback.
	/// </summary>
	private void SetBasicForceState(string talkBoxKey, string imageFileName, bool isNextButton)
	{
		if (!string.IsNullOrEmpty(talkBoxKey))
		{
			this.tutorialCommon.ShowTalkBox(talkBoxKey, imageFileName, false);
			if (isNextButton)
			{
				this.tutorialCommon.ShowNextButton();
			}
			else
			{
				this.tutorialCommon.HideNextButton();
			}
		}
		this.tutorialCommon.postEventDelegate = new TutorialCommon.PostEventDelegate(this.FinishTutorial);
	}

	/// <summary>
	/// Increments before dispatching, so the log shows the step just started. For example,
	/// finishing TUTORIAL14 moves to TUTORIAL15, whose method only logs.
	/// </summary>
	private void FinishTutorial()
	{
		this.currentTutorial++;
		this.GotoNextTutorial();
		Debug.Log("currentTutorial : " + this.currentTutorial);
	}

	/// <summary>
	/// First step: talk box with a next button over a half-transparent backboard with zero origin
	/// and size. Clicking next ends the step.
	/// </summary>
	private void tutorial1()
	{
		this.SetBasicForceState("3012", "enhancement", true);
		this.tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.tutorialCommon.SetNextButtonEvent(new EventDelegate(delegate
		{
			this.tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// The next-button event set by tutorial1 is not replaced here, so that button ends this step
	/// too.
	/// </summary>
	private void tutorial2()
	{
		this.SetBasicForceState("3013", "enhancement", true);
		this.tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
	}

	/// <summary>
	/// Backboard rectangle and top arrow around the base character button. Clicking that button
	/// ends the step; the handler is added to its onClick list.
	/// </summary>
	private void tutorial3()
	{
		this.SetBasicForceState("3014", null, false);
		this.tutorialCommon.CreateBackBoard(new Vector3(268f, 577f, 0f), 427, 586);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.BaseCharacterButton.GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate
		{
			this.tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// Targets the first selectable inventory item. Clearing its long-press handlers leaves only
	/// the click. The click swaps the backboard for a zero-size one and does not call
	/// FinishTutorial itself.
	/// </summary>
	private void tutorial4()
	{
		this.SetBasicForceState("3015", null, false);
		this.tutorialCommon.CreateBackBoard(new Vector3(243f, 685f, 0f), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> selectedItemObjectList = this.inventory.GetSelectedItemObjectList();
		selectedItemObjectList[0].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		selectedItemObjectList[0].GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate
		{
			this.tutorialCommon.DestroyBackBoard();
			this.tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
		}));
	}

	/// <summary>
	/// Moves the talk box down, then targets the first empty slot of the mini inventory. Clicking
	/// that slot ends the step, and Awake's wiring also runs SelectMaterialCharacter on it.
	/// </summary>
	private void tutorial5()
	{
		this.SetBasicForceState("3016", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -150f);
		this.tutorialCommon.CreateBackBoard(new Vector3(857f, 690f, 0f), 202, 164);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> emptyObjectList = this.miniInventory.GetEmptyObjectList();
		emptyObjectList[0].GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate
		{
			this.tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// Forces selection of inventory item 4. The element's own click delegate and long-press
	/// handlers are removed, so only this handler reacts. It selects the item, makes the backboard
	/// ignore touches, and ends the step through a delayed Invoke by method name, so the helper's
	/// method must keep that name.
	/// </summary>
	private void tutorial6()
	{
		this.SetBasicForceState("3016", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -150f);
		this.tutorialCommon.CreateBackBoard(new Vector3(1117f, 685f, 0f), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> itemList = this.inventory.GetSelectedItemObjectList();
		itemList[4].GetComponent<BaseElement>().RegisterOnClickDelegate(null);
		itemList[4].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList[4].GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate
		{
			this.inventory.SelectItem(itemList[4]);
			this.tutorialCommon.IgnoreBackBoardTouch(true);
			this.tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// Same pattern as tutorial6 for item 5, with the rectangle moved one slot to the right.
	/// </summary>
	private void tutorial7()
	{
		this.SetBasicForceState("3017", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -150f);
		this.tutorialCommon.CreateBackBoard(new Vector3(1337f, 685f, 0f), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> itemList = this.inventory.GetSelectedItemObjectList();
		itemList[5].GetComponent<BaseElement>().RegisterOnClickDelegate(null);
		itemList[5].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList[5].GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate
		{
			this.inventory.SelectItem(itemList[5]);
			this.tutorialCommon.IgnoreBackBoardTouch(true);
			this.tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// Same pattern for item 6, with the talk box moved lower to clear the second row.
	/// </summary>
	private void tutorial8()
	{
		this.SetBasicForceState("3017", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -360f);
		this.tutorialCommon.CreateBackBoard(new Vector3(243f, 501f, 0f), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> itemList = this.inventory.GetSelectedItemObjectList();
		itemList[6].GetComponent<BaseElement>().RegisterOnClickDelegate(null);
		itemList[6].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList[6].GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate
		{
			this.inventory.SelectItem(itemList[6]);
			this.tutorialCommon.IgnoreBackBoardTouch(true);
			this.tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// Same pattern for item 7.
	/// </summary>
	private void tutorial9()
	{
		this.SetBasicForceState("3017", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -360f);
		this.tutorialCommon.CreateBackBoard(new Vector3(463f, 501f, 0f), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> itemList = this.inventory.GetSelectedItemObjectList();
		itemList[7].GetComponent<BaseElement>().RegisterOnClickDelegate(null);
		itemList[7].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList[7].GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate
		{
			this.inventory.SelectItem(itemList[7]);
			this.tutorialCommon.IgnoreBackBoardTouch(true);
			this.tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// Same pattern for item 8. The selected-item list must have at least nine entries by this
	/// step.
	/// </summary>
	private void tutorial10()
	{
		this.SetBasicForceState("3017", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -360f);
		this.tutorialCommon.CreateBackBoard(new Vector3(683f, 501f, 0f), 200, 160);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		List<GameObject> itemList = this.inventory.GetSelectedItemObjectList();
		itemList[8].GetComponent<BaseElement>().RegisterOnClickDelegate(null);
		itemList[8].GetComponent<LongTimePressButton>().LongTimePress.Clear();
		itemList[8].GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate
		{
			this.inventory.SelectItem(itemList[8]);
			this.tutorialCommon.IgnoreBackBoardTouch(true);
			this.tutorialCommon.Invoke("FinishTutorial", 0.2f);
		}));
	}

	/// <summary>
	/// Highlights the inventory's select button. Clicking it ends the step after the inventory has
	/// handled the click.
	/// </summary>
	private void tutorial11()
	{
		this.SetBasicForceState("3018", null, false);
		this.tutorialCommon.SetTalkBoxPosition(0f, -360f);
		this.tutorialCommon.CreateBackBoard(new Vector3(1760f, 79f, 0f), 276, 126);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.SelectButtonInEnhancementInventory.GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate
		{
			this.tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// Highlights the enhance button area. The handler on buttonEnhance[0] ends the step when
	/// enhancement is pressed. SelectOk rebuilds this same rectangle when the server call fails.
	/// </summary>
	private void tutorial12()
	{
		this.SetBasicForceState("3019", null, false);
		this.tutorialCommon.CreateBackBoard(new Vector3(1649f, 113f, 0f), 476, 198);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.buttonEnhance[0].onClick.Add(new EventDelegate(delegate
		{
			this.tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// No talk box and no handler of its own. SeekObject ends this step after the enhancement
	/// animation and reset, and a server error rolls it back to TUTORIAL12.
	/// </summary>
	private void tutorial13()
	{
		this.SetBasicForceState(null, null, false);
		this.tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
	}

	/// <summary>
	/// Highlights the back button found under hideAndSeekObject[9]. The arrow points from the
	/// bottom because the target sits at the screen top.
	/// </summary>
	private void tutorial14()
	{
		this.SetBasicForceState("3020", null, false);
		this.tutorialCommon.CreateBackBoard(new Vector3(1838f, 989f, 0f), 132, 132);
		this.tutorialCommon.CreateLeadObject(null, "leadobject:arrow:bottom:50:0:0", false);
		this.tutorialCommon.SetBackBoardAlpha(0.5f);
		this.hideAndSeekObject[9].transform.FindChild("UserResources/Grid/Back").GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate
		{
			this.tutorialCommon.FinishTutorial();
		}));
	}

	/// <summary>
	/// Last step; only logs.
	/// </summary>
	private void tutorial15()
	{
		Debug.Log("Finish Enhancement Tutorial.");
	}

	/// <summary>
	/// Buttons are disabled first to block repeated presses. If there is no base, there are no
	/// materials or the gold is short, the method returns and the buttons stay disabled.
	/// </summary>
	public void EvolutionButton()
	{
		this.ButtonisEnabled(false);
		if (this.selectedBaseCharacter == null || this.materialCharacterList.Count == 0 || !this.goldViewer.IsEnoughGold())
		{
			return;
		}
		this.baseCharacterId = this.selectedBaseCharacter.name;
		// Captures the base card's stats before the server changes them; EvolutionResult compares
		// these with the post-enhancement values.
		this.preCharacterInfo = new CharacterEnhanceInfo(this.baseCharacterCard.characterInfo.level, this.baseCharacterCard.characterInfo.HP, this.baseCharacterCard.characterInfo.attackDamage, this.baseCharacterCard.characterInfo.skillLevel, this.baseCharacterCard.characterInfo.breakAttackDamage);
		// Materials of SR grade or higher need confirmation, and the dialog routes to SelectOk or
		// SelectNo. Otherwise the request goes out directly.
		if (this.IsExistOverSRGradeInMaterial())
		{
			new Shield.Dialog.DialogTools(string.Empty, "HighQualityItemUsing", DialogType.Confirm, new DialogBase.SelectOK(this.SelectOk), new DialogConfirm.SelectNO(this.SelectNo));
			this.alphaZerominiInvenBlockingCover.SetActive(true);
		}
		else
		{
			this.SelectOk();
			this.alphaZerominiInvenBlockingCover.SetActive(true);
		}
	}

	/// <summary>
	/// True if any material's rank is SR, SSR or UR; any other rank skips the dialog.
	/// </summary>
	private bool IsExistOverSRGradeInMaterial()
	{
		return this.materialCharacterList.Exists((GameObject it) => it.GetComponent<BaseElement>().rank == CharacterData.CardRank.SR || it.GetComponent<BaseElement>().rank == CharacterData.CardRank.SSR || it.GetComponent<BaseElement>().rank == CharacterData.CardRank.UR);
	}

	/// <summary>
	/// The dialog was declined: re-enable the buttons and lift the cover so the player can change
	/// the selection.
	/// </summary>
	public void SelectNo()
	{
		this.ButtonisEnabled(true);
		this.alphaZerominiInvenBlockingCover.SetActive(false);
	}

	/// <summary>
	/// Sends the base id and material names to the server, using GameObject names as ids.
	/// </summary>
	public void SelectOk()
	{
		CServer.Instance.Character.EnhanceCharacter(this.baseCharacterId, (from materialObject in this.materialCharacterList
		select materialObject.name).ToList<string>(), delegate(CResponse r)
		{
			if (!r.isError)
			{
				this.tutorialCommon.DestroyBackBoard();
				this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = false;
				// On success the first element of the result array is mapped into the enhanced
				// character, which gives the post-enhancement stats.
				JsonData jsonData = r.json.FirstArrayData("result");
				this.nextCharacterInventoryItem = JsonMapper.ToObject<CharacterInventoryItem>(jsonData.ToJson());
				this.characterInfo = new CharacterEnhanceInfo(this.nextCharacterInventoryItem.level, this.nextCharacterInventoryItem.HP, this.nextCharacterInventoryItem.attackDamage, this.nextCharacterInventoryItem.skillLevel, this.nextCharacterInventoryItem.breakAttackDamage);
				this.HideObject();
				// The added TutorialMaterialMove drives the material-to-card animation. It calls
				// back here to hide the skip button and to update the card.
				TutorialMaterialMove tutorialMaterialMove = base.gameObject.AddComponent<TutorialMaterialMove>();
				tutorialMaterialMove.enhanceMaterials = this.miniInventory.GetItemObjectList().ToArray();
				tutorialMaterialMove.enhanceTargetCardFrame = this.baseCharacterCard.gameObject;
				tutorialMaterialMove.sphereEffectList = this.sphereEffectList;
				tutorialMaterialMove.EnhanceEffectAnimation = (UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhancementEffect", false)) as GameObject);
				tutorialMaterialMove.SkipButtonActivate = new TutorialMaterialMove.SkipButton(this.HideSkipButton);
				tutorialMaterialMove.CardUpdateCall = new TutorialMaterialMove.CardUpdate(this.CardUpdate);
				this.alphaZerominiInvenBlockingCover.SetActive(true);
			}
			else
			{
				// On error the selection stays as it is and input is restored. If the tutorial had
				// already moved to step 13, it goes back to step 12 and redraws that step's
				// backboard. The onClick handler from tutorial12 is still attached, so the next
				// press advances again.
				this.ButtonisEnabled(true);
				this.alphaZerominiInvenBlockingCover.SetActive(false);
				if (this.currentTutorial == TutorialEnhancement.TutorialState.TUTORIAL13)
				{
					this.tutorialCommon.DestroyBackBoard();
					this.currentTutorial = TutorialEnhancement.TutorialState.TUTORIAL12;
					this.tutorialCommon.CreateBackBoard(new Vector3(1649f, 113f, 0f), 476, 198);
					this.tutorialCommon.SetBackBoardAlpha(0.5f);
				}
			}
		});
	}

	/// <summary>
	/// Builds the result popup from pre and post stats, with SeekObject as its end callback. The
	/// level gain drives the progress bar; for example, level 5 to level 8 animates 3 levels. The
	/// cover is lifted one second later through Invoke by name.
	/// </summary>
	public void EvolutionResult()
	{
		this.enhanceResultPopup = (UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhancementResult", false)) as GameObject);
		EnhanceResult component = this.enhanceResultPopup.GetComponent<EnhanceResult>();
		component.Create(this.preCharacterInfo, this.characterInfo, new EnhanceResult.EnhanceEnd(this.SeekObject));
		float existExpPercentage = CapacityCheck.getCurrentCharacterExpPercentage(this.nextCharacterInventoryItem);
		base.StartCoroutine(component.ProgressBarAnimation(this.characterInfo.level - this.preCharacterInfo.level, existExpPercentage));
		base.Invoke("SetScreenTouchable", 1f);
	}

	public void SetScreenTouchable()
	{
		this.alphaZerominiInvenBlockingCover.SetActive(false);
	}

	/// <summary>
	/// Saves the card position, then moves each mini-inventory material under the card's parent
	/// with a sphere effect as a child at unit scale, and collects the effects for
	/// TutorialMaterialMove. Last, it hides every hide-and-seek object, the QuickBar included.
	/// </summary>
	public void HideObject()
	{
		this.baseMainCardFramePosition = this.baseCharacterCard.transform.localPosition;
		this.sphereEffectList = new List<GameObject>();
		foreach (GameObject current in this.miniInventory.GetItemObjectList())
		{
			current.transform.parent = this.baseCharacterCard.gameObject.transform.parent;
			current.SetActive(false);
			current.SetActive(true);
			GameObject sphereEffect = UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereEffect", false)) as GameObject;
			sphereEffect.transform.parent = current.transform;
			sphereEffect.transform.localScale = Vector3.one;
			this.sphereEffectList.Add(sphereEffect);
		}
		foreach (GameObject current2 in this.hideAndSeekObject)
		{
			current2.SetActive(false);
		}
	}

	/// <summary>
	/// Undoes HideObject and removes the animation. It expects the TutorialMaterialMove added by
	/// SelectOk to still be attached. In step 13 it then ends the step.
	/// </summary>
	public void SeekObject()
	{
		foreach (GameObject current in this.hideAndSeekObject)
		{
			current.SetActive(true);
		}
		UnityEngine.Object.Destroy(base.GetComponent<TutorialMaterialMove>().EnhanceEffectAnimation);
		UnityEngine.Object.Destroy(base.GetComponent<TutorialMaterialMove>());
		this.CardReset();
		if (this.currentTutorial == TutorialEnhancement.TutorialState.TUTORIAL13)
		{
			this.tutorialCommon.FinishTutorial();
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

	public void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true)
	{
		this.baseCharacterCard.SetCard(enhancedCharacter, activeValue);
	}

	/// <summary>
	/// Removes the consumed materials by name from the account inventory and the enhancement
	/// inventory. It then clears the selection and the list, and passes the now empty list to the
	/// mini inventory.
	/// </summary>
	public void CardReset()
	{
		foreach (string current in 
			from it in this.materialCharacterList
			select it.name)
		{
			AccountManager.Instance.Account.inventory.RemoveCharacter(current);
		}
		this.inventory.DeleteItemInInventory(this.materialCharacterList);
		this.inventory.itemSelector.AllClear();
		this.materialCharacterList.Clear();
		this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
		this.miniInvenBlockingCover.SetActive(false);
		this.alphaZerominiInvenBlockingCover.SetActive(false);
		// Reloads the base character from the account so the card, the gold view and the inventory
		// element show the post-enhancement data.
		CharacterInventoryItem character = AccountManager.Instance.Account.inventory.FindCharacter(this.selectedBaseCharacter.name);
		this.inventory.RefreshElement(character);
		this.baseCharacterCard.UpdateDepth(3);
		this.baseCardInformation.SetBaseCardInformation(character);
		// Removing the Animator and restoring the saved position and 0.92 scale undo the
		// animation's changes to the card.
		UnityEngine.Object.Destroy(this.baseCharacterCard.GetComponent<Animator>());
		UnityEngine.Object.Destroy(this.enhanceResultPopup);
		this.baseCharacterCard.transform.localPosition = this.baseMainCardFramePosition;
		this.baseCharacterCard.transform.localScale = Vector3.one * 0.92f;
		this.goldViewer.CalculateGold(character, 0);
		this.skillUpArrow.gameObject.SetActive(false);
		this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = true;
		// With no materials left, enhancement stays disabled until new ones are chosen.
		this.ButtonisEnabled(false);
	}

	/// <summary>
	/// Opens the inventory in base mode. The current base is disabled in it, so it can't be picked
	/// again.
	/// </summary>
	public void SelectBaseCharacter()
	{
		this.mode = TutorialEnhancement.SelectionMode.SelectBaseCharacter;
		this.inventory.TurnOnInventory(this.mode);
		if (this.selectedBaseCharacter != null)
		{
			this.inventory.DisableItem(this.selectedBaseCharacter);
		}
	}

	public void EffectAnimationSkip()
	{
		base.GetComponent<TutorialMaterialMove>().SkipEnhanceEffectAnimation();
	}

	/// <summary>
	/// A null selection only clears selectedBaseCharacter. Otherwise it shows the card, re-reads
	/// the selected materials, and recomputes gold and skill-up from the material count.
	/// </summary>
	private void SetBaseCharacterCard(GameObject selectedObject)
	{
		this.selectedBaseCharacter = selectedObject;
		if (selectedObject != null)
		{
			CharacterInventoryItem character = selectedObject.GetComponent<CharacterElement>().character;
			this.baseCharacterCard.gameObject.SetActive(true);
			this.baseCharacterCard.SetCard(character, true);
			this.baseCharacterCard.UpdateDepth(3);
			this.baseCardInformation.SetBaseCardInformation(character);
			this.miniInvenBlockingCover.SetActive(false);
			this.alphaZerominiInvenBlockingCover.SetActive(false);
			this.RefreshSelectedMaterialList();
			this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
			List<CharacterInventoryItem> materilaCharacterList = (from it in this.materialCharacterList
			select it.GetComponent<CharacterElement>().character).ToList<CharacterInventoryItem>();
			this.goldViewer.CalculateGold(character, this.materialCharacterList.Count);
			this.skillUpArrow.SetData(character, materilaCharacterList);
			// Enabled only with enough gold and at least one material. For example, a base with
			// zero materials keeps the buttons off.
			this.ButtonisEnabled(this.DetermineEnhanceEnable());
		}
	}

	/// <summary>
	/// Material selection needs a base. Each current material is reselected in the selector so
	/// earlier choices show as selected.
	/// </summary>
	public void SelectMaterialCharacter()
	{
		if (this.selectedBaseCharacter != null)
		{
			this.mode = TutorialEnhancement.SelectionMode.SelectMaterialCharacters;
			this.inventory.TurnOnInventory(this.mode);
			using (List<GameObject>.Enumerator enumerator = this.materialCharacterList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					GameObject current = enumerator.Current;
					this.inventory.itemSelector.Select(current);
				}
			}
		}
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Runs when material selection ends. It needs selectedBaseCharacter set, since it reads the
	/// base through frameMaker to recompute gold and skill-up.
	/// </summary>
	public void CompleteSelectionCharacter()
	{
		this.RefreshSelectedMaterialList();
		this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
		this.inventory.gameObject.SetActive(false);
		List<CharacterInventoryItem> materilaCharacterList = (from it in this.materialCharacterList
		select it.GetComponent<CharacterElement>().frameMaker.character).ToList<CharacterInventoryItem>();
		CharacterInventoryItem character = this.selectedBaseCharacter.GetComponent<CharacterElement>().frameMaker.character;
		this.goldViewer.CalculateGold(character, this.materialCharacterList.Count);
		this.skillUpArrow.SetData(character, materilaCharacterList);
		this.ButtonisEnabled(this.DetermineEnhanceEnable());
	}

	/// <summary>
	/// Clears and refills the same list object rather than replacing it, so the field keeps one
	/// instance for its whole lifetime.
	/// </summary>
	private void RefreshSelectedMaterialList()
	{
		this.materialCharacterList.Clear();
		using (List<GameObject>.Enumerator enumerator = this.inventory.itemSelector.GetSelectedObjectList().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				this.materialCharacterList.Add(current);
			}
		}
	}

	/// <summary>
	/// Both conditions are required: enough gold and a nonempty material list.
	/// </summary>
	private bool DetermineEnhanceEnable()
	{
		return this.goldViewer.IsEnoughGold() && this.materialCharacterList.Count > 0;
	}

	public enum Success
	{
		Default,
		Normal,
		Rare,
		SuperRare
	}

	/// <summary>
	/// NONE is first, so the steps begin at 1. FinishTutorial's increment follows this order, and
	/// inserting a value here shifts every step after it.
	/// </summary>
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
		TUTORIAL10,
		TUTORIAL11,
		TUTORIAL12,
		TUTORIAL13,
		TUTORIAL14,
		TUTORIAL15
	}

	/// <summary>
	/// Passed to the inventory's TurnOnInventory to choose between base and material selection.
	/// </summary>
	public enum SelectionMode
	{
		SelectBaseCharacter,
		SelectMaterialCharacters
	}
}
