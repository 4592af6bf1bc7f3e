/*
 * Drives the character enhancement scene: picking a base character and materials, checking gold,
 * sending the request, playing the effect and restoring the screen. SetBaseCharacterCard and
 * CompleteSelectionCharacter each rebuild materialCharacterList from the selector, recompute the
 * cost and the skill-up indicator, and then set the button state. EvolutionButton snapshots the
 * current stats, and after an optional confirm, SelectOk sends the request and attaches a
 * MaterialMove effect. EvolutionResult shows the result popup. The popup's end callback,
 * SeekObject, undoes the hiding and calls CardReset to remove the spent materials.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Enhancement : BaseScene, IEvolutionEffect
{
    public enum SelectionMode
    {
        SelectBaseCharacter = 0,
        SelectMaterialCharacters = 1,
    }

    public enum Success
    {
        Default = 0,
        Normal = 1,
        Rare = 2,
        SuperRare = 3
    }

    [SerializeField]
    private Shield.Inventory.MiniEnhancementInventory miniInventory;
    [SerializeField]
    private GameObject miniInvenBlockingCover;
    /// <summary>
    /// Shown while a confirm dialog or a request is pending. SelectNo, SelectOk's callback,
    /// CardReset and SetBaseCharacterCard clear it again.
    /// </summary>
    [SerializeField]
    private GameObject alphaZerominiInvenBlockingCover;
    [SerializeField]
    private Shield.Inventory.EnhancementInventory inventory;

    [SerializeField]
    private GameObject selectedBaseCharacter;
    [SerializeField]
    private MainCardFrame baseCharacterCard;
    /// <summary>
    /// Selected material element objects, rebuilt from the selector. Their names serve as character
    /// ids for the server request and for inventory removal.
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
    private ExtButton enhanceButton;
    [SerializeField]
    private Color enhanceButtonNormalColor;
    
    public GameObject skipButton;
    /// <summary>
    /// Objects hidden during the effect and shown again in SeekObject.
    /// </summary>
    public List<GameObject> hideAndSeekObject;
    private List<GameObject> sphereEffectList;

    /// <summary>
    /// Stats before and after the request. EvolutionResult passes both to the popup and uses their
    /// level gap as the bar's loop count.
    /// </summary>
    private CharacterEnhanceInfo preCharacterInfo;
    private CharacterEnhanceInfo characterInfo;
    private CharacterInventoryItem nextCharacterInventoryItem;

    /// <summary>
    /// Card position saved by HideObject and restored by CardReset.
    /// </summary>
    private Vector3 baseMainCardFramePosition;
    /// <summary>
    /// Set by EvolutionResult and cleared by CardReset. While it is true, material selection is
    /// ignored.
    /// </summary>
    private bool isAnimationPlaying;
    private Enhancement.SelectionMode mode;
    /// <summary>
    /// Base character id captured when the button is pressed and sent by SelectOk.
    /// </summary>
    private string baseCharacterId;

    private Coroutine progressbarCorutine;

    /// <summary>
    /// Starts in base-selection mode with the enhance button disabled, and routes inventory
    /// selection and mini-inventory clicks to this scene.
    /// </summary>
    void Awake()
    {
        mode = Enhancement.SelectionMode.SelectBaseCharacter;
        ButtonisEnabled(false);
        this.inventory.SetSelectionEndDelegate(new Shield.Inventory.EnhancementInventory.SelectionEndDelegate(this.SetBaseCharacterCard));
        this.miniInventory.onClickDelegate = new Shield.Inventory.BaseMiniInventory.OnClickDelegate(this.SelectMaterialCharacter);
        this.materialCharacterList = new List<GameObject>();
        this.isAnimationPlaying = false;
    }

    public void ButtonisEnabled(bool isEnabled)
    {
        if (isEnabled)
        {
            GameButtons.SetButtonTouchable(this.enhanceButton, true, this.enhanceButtonNormalColor, true);
            return;
        }
        GameButtons.SetButtonTouchable(this.enhanceButton, false, Color.gray, true);
    }
    
    public override void Start()
    {
        this.inventory.Initialize();
        base.Start();
        this.baseCardInformation.SetBaseCardInformation(null);

        // The quick bar joins the list so it hides along with the rest during the effect.
        this.hideAndSeekObject.Add(SceneManager.Instance.QuickBar);
	}

	public void EvolutionButton()
	{
        SoundManager.Instance.SoundEffectPlay("sound/SE_0006");

		// Disabled first so repeated presses cannot start a second request while one is pending.
		ButtonisEnabled(false);

		// Requires a base card, at least one material, and enough gold for the last computed cost.
		if (this.selectedBaseCharacter == null || this.materialCharacterList.Count == 0 || !this.goldViewer.IsEnoughGold())
		{
			return;
		}
        baseCharacterId = this.selectedBaseCharacter.name;

        // Stats before enhancement, shown later as the popup's before column.
        preCharacterInfo = new CharacterEnhanceInfo(baseCharacterCard.characterInfo.level, baseCharacterCard.characterInfo.HP
            , baseCharacterCard.characterInfo.attackDamage, baseCharacterCard.characterInfo.skillLevel , baseCharacterCard.characterInfo.breakAttackDamage);

        // SR, SSR or UR materials need confirmation. OK proceeds through SelectOk, while No
        // re-enables the button and removes the cover.
        if (this.IsExistOverSRGradeInMaterial())
        {
            new Shield.Dialog.DialogTools(string.Empty, "HighQualityItemUsing", Shield.Dialog.DialogType.Confirm, () => { SelectOk(); }, () => { SelectNo(); });
            alphaZerominiInvenBlockingCover.SetActive(true);
            
        }
        else
        {
            SelectOk();
            alphaZerominiInvenBlockingCover.SetActive(true);
            
        }
        
    }
    private bool IsExistOverSRGradeInMaterial()
    {
        // Checks each material element's rank. Any single SR, SSR or UR material is enough.
        return this.materialCharacterList.Exists((GameObject it) => { return it.GetComponent<BaseElement>().rank == CharacterData.CardRank.SR || it.GetComponent<BaseElement>().rank == CharacterData.CardRank.SSR || it.GetComponent<BaseElement>().rank == CharacterData.CardRank.UR; });
    }

    public void SelectNo()
    {
        ButtonisEnabled(true);
        alphaZerominiInvenBlockingCover.SetActive(false);

    }

    public void SelectOk()
    {
        // Sends the base id and the material object names. The first entry of the reply's result
        // array becomes the enhanced character.
        CServer.Instance.Character.EnhanceCharacter(this.baseCharacterId, (from materialObject in this.materialCharacterList
                                                                           select materialObject.name).ToList<string>(), delegate(CResponse r)
		{
			// On error, the button and input are restored so the player can retry.
			if (r.isError)
			{
                this.ButtonisEnabled(true);
                alphaZerominiInvenBlockingCover.SetActive(false);
                return;
			}
			// The base card stops taking clicks until CardReset turns its collider back on.
			this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = false;
			JsonData jsonData = r.json.FirstArrayData("result");
            this.nextCharacterInventoryItem = JsonMapper.ToObject<CharacterInventoryItem>(jsonData.ToJson());
            characterInfo = new CharacterEnhanceInfo(this.nextCharacterInventoryItem.level, this.nextCharacterInventoryItem.HP
                , this.nextCharacterInventoryItem.attackDamage, this.nextCharacterInventoryItem.skillLevel, this.nextCharacterInventoryItem.breakAttackDamage);
            // HideObject has to run before the MaterialMove setup, because it builds the sphere
            // effect list handed over below.
            this.HideObject();
            // The added MaterialMove component runs the effect and receives the skip and
            // card-update callbacks. SeekObject later destroys it together with its effect object.
            Shield.SceneController.Enhance.MaterialMove materialMove = base.gameObject.AddComponent<Shield.SceneController.Enhance.MaterialMove>();
            materialMove.enhanceMaterials = this.miniInventory.GetItemObjectList().ToArray();
            materialMove.enhanceTargetCardFrame = this.baseCharacterCard.gameObject;
            materialMove.sphereEffectList = this.sphereEffectList;
            materialMove.EnhanceEffectAnimation = (UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhancementEffect")) as GameObject);
            materialMove.SkipButtonActivate = new Shield.SceneController.Enhance.MaterialMove.SkipButton(this.SkipButtonActivate);
            materialMove.CardUpdateCall = new Shield.SceneController.Enhance.MaterialMove.CardUpdate(this.CardUpdate);
            alphaZerominiInvenBlockingCover.SetActive(false);
            

		});
    }

    public void EvolutionResult()
    {
        this.isAnimationPlaying = true;

        enhanceResultPopup = (Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhancementResult")) as GameObject);
        EnhanceResult enhanceResult = enhanceResultPopup.GetComponent<EnhanceResult>();
        enhanceResult.Create(preCharacterInfo, characterInfo, SeekObject);
        float currentCharacterExpPercentage = CapacityCheck.getCurrentCharacterExpPercentage(this.nextCharacterInventoryItem);
        SoundManager.Instance.SoundEffectPlay("sound/SE_0005", true);
        // Example: going from level 3 to 5 makes two full bar sweeps before settling on the new
        // experience percentage. The coroutine handle lets SeekObject stop the animation early.
        progressbarCorutine = StartCoroutine(enhanceResult.ProgressBarAnimation(characterInfo.level - preCharacterInfo.level, currentCharacterExpPercentage));
    }

    public void HideObject() 
    {
        this.baseMainCardFramePosition = this.baseCharacterCard.transform.localPosition;
        this.sphereEffectList = new List<GameObject>();
        
        foreach (GameObject materialObject in this.miniInventory.GetItemObjectList())
        {
            // Materials are moved under the base card's parent so they sit beside it in the
            // hierarchy.
            materialObject.transform.parent = this.baseCharacterCard.gameObject.transform.parent;
            // Turning each material off and on again re-runs its OnDisable and OnEnable handlers
            // after the reparent.
            materialObject.SetActive(false);
            materialObject.SetActive(true);
            // Each material gets a sphere effect child at unit scale, collected for MaterialMove.
            GameObject sphereEffect = (Object.Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereEffect")) as GameObject);
            sphereEffect.transform.parent = materialObject.transform;
            sphereEffect.transform.localScale = Vector3.one;
            this.sphereEffectList.Add(sphereEffect);

        }
        foreach (GameObject go in this.hideAndSeekObject)
        {
            go.SetActive(false);
        }
    }

    public void SeekObject()
    {
        // The popup can close before the bar animation ends, so the coroutine is stopped and the
        // looping sound is cut.
        if (progressbarCorutine != null)
        {
            StopCoroutine(progressbarCorutine);
        }

        SoundManager.Instance.Stop(Shield.EnumSet.SoundType.SE, "SE_0005");
        
        foreach (GameObject go in this.hideAndSeekObject)
        {
            go.SetActive(true);
        }
        // The effect object is read from the MaterialMove component, and then that component is
        // destroyed as well.
        Destroy(base.GetComponent<Shield.SceneController.Enhance.MaterialMove>().EnhanceEffectAnimation);
        Destroy(base.GetComponent<Shield.SceneController.Enhance.MaterialMove>());

		this.CardReset();
	}
    
    public void SkipButtonActivate()
    {
        this.skipButton.SetActive(true);
    }
    
    public void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true)
    {
		this.baseCharacterCard.SetCard(enhancedCharacter, activeValue);
    }

    public void CardReset()
    {
        // Spent materials are removed from the account by object name before the list below is
        // cleared.
        foreach (string characterId in (from it in this.materialCharacterList
                                   select it.name))
		{
			AccountManager.Instance.Account.inventory.RemoveCharacter(characterId);
		}
        this.isAnimationPlaying = false;
        this.inventory.DeleteItemInInventory(this.materialCharacterList);
        this.inventory.itemSelector.AllClear();
        this.materialCharacterList.Clear();
        // Receives the now-empty list, so the mini inventory shows no materials.
        this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
        this.miniInvenBlockingCover.SetActive(false);
        this.alphaZerominiInvenBlockingCover.SetActive(false);
		{
			// Re-reads the base character from the account so the card shows the post-enhancement
			// data.
			CharacterInventoryItem characterInventoryItem = AccountManager.Instance.Account.inventory.FindCharacter(this.selectedBaseCharacter.name);
			this.inventory.RefreshElement(characterInventoryItem);
			this.baseCharacterCard.UpdateDepth(3);
			this.baseCardInformation.SetBaseCardInformation(characterInventoryItem);
			Destroy(this.baseCharacterCard.GetComponent<Animator>());
			Destroy(this.enhanceResultPopup);
			this.baseCharacterCard.transform.localPosition = this.baseMainCardFramePosition;
			this.baseCharacterCard.transform.localScale = Vector3.one * 0.92f;
            // Zero materials sets need to 0, so the cost label reads 0.
            goldViewer.CalculateGold(characterInventoryItem, 0);
			this.skillUpArrow.gameObject.SetActive(false);
			this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = true;


            // The button stays disabled until new materials are chosen.
            ButtonisEnabled(false);
		}
    }
    
    public void SelectBaseCharacter()
    {
        this.mode = Enhancement.SelectionMode.SelectBaseCharacter;
        this.inventory.TurnOnInventory(this.mode);
    }

    public void EffectAnimationSkip()
    {
        base.GetComponent<Shield.SceneController.Enhance.MaterialMove>().SkipEnhanceEffectAnimation();
    }
    
    private void SetBaseCharacterCard(GameObject selectedObject)
    {
        this.selectedBaseCharacter = selectedObject;
        // selectedBaseCharacter is updated even for null, and a null value blocks both
        // EvolutionButton and material selection.
        if (!(selectedObject != null))
		{
			return;
		}
        CharacterInventoryItem character = selectedObject.GetComponent<CharacterElement>().character;
        this.baseCharacterCard.gameObject.SetActive(true);
        this.baseCharacterCard.SetCard(character, true);
        this.baseCharacterCard.UpdateDepth(3);
        this.baseCardInformation.SetBaseCardInformation(character);
        this.miniInvenBlockingCover.SetActive(false);
        alphaZerominiInvenBlockingCover.SetActive(false);
        // The material list is rebuilt from the selector so the cost and the indicator use the
        // current picks.
        this.RefreshSelectedMaterialList();
        this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
        List<CharacterInventoryItem> characterInventoryList =
            (from it in materialCharacterList
             select it.GetComponent<CharacterElement>().character).ToList<CharacterInventoryItem>();
        // CalculateGold has to come before DetermineEnhanceEnable, which reads the cost it stores.
        this.goldViewer.CalculateGold(character, this.materialCharacterList.Count);
        this.skillUpArrow.SetData(character, characterInventoryList);
        ButtonisEnabled(DetermineEnhanceEnable());
    }

    public void SelectMaterialCharacter()
    {
        // Ignored while the result animation is playing.
        if (this.isAnimationPlaying)
        {
            return;
        }
        SoundManager.Instance.OKSoundPlay();
        if (this.selectedBaseCharacter != null)
        {
            this.mode = Enhancement.SelectionMode.SelectMaterialCharacters;
            this.inventory.TurnOnInventory(this.mode);
            // Re-selects the current materials so reopening the inventory keeps the earlier picks.
            foreach (GameObject current in this.materialCharacterList)
            {
                this.inventory.itemSelector.Select(current);
            }
        }
    }
    
    public void Details(string characterId)
    {
        SceneManager.Instance.SetCharacterDetailData(AccountManager.Instance.Account.inventory.FindCharacter(characterId));
        SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
    }
    
    public override void Close()
    {
        base.Close();
    }
    
    /// <summary>
    /// Applies the finished material choices: rebuilds the list, hides the inventory, and
    /// recomputes the cost, the skill-up indicator and the button state.
    /// </summary>
    public void CompleteSelectionCharacter()
    {
        this.RefreshSelectedMaterialList();
        this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
        this.inventory.gameObject.SetActive(false);
        List<CharacterInventoryItem> characterInventoryList =
            (from it in materialCharacterList
             select it.GetComponent<CharacterElement>().frameMaker.character).ToList<CharacterInventoryItem>();
        CharacterInventoryItem character = this.selectedBaseCharacter.GetComponent<CharacterElement>().frameMaker.character;
        this.goldViewer.CalculateGold(character, this.materialCharacterList.Count);
        this.skillUpArrow.SetData(character, characterInventoryList);
        ButtonisEnabled(DetermineEnhanceEnable());
    }
    
    private void RefreshSelectedMaterialList()
    {
        this.materialCharacterList.Clear();
        foreach (GameObject current in this.inventory.itemSelector.GetSelectedObjectList())
        {
            this.materialCharacterList.Add(current);
        }
    }
	
	private bool DetermineEnhanceEnable()
	{
		// Needs both enough gold for the stored cost and at least one material.
		if (this.goldViewer.IsEnoughGold() && this.materialCharacterList.Count > 0)
		{
			return true;
		}
		return false;
	}
}
