/*
 * Runs a screen where a base character is chosen, material characters are picked, and the base is
 * awakened by a server call that consumes the materials. Awake builds a hidden card frame and
 * registers SetBaseCharacterCard(GameObject) as the inventory's selection callback.
 * CompleteSelectionCharacter turns the selector's choices into currentMaterialCharacters and
 * prices them. EvolutionButton snapshots the base stats and confirms through one or two dialogs
 * before SelectOk sends the request. A successful reply starts a MaterialMove animation, and
 * EvolutionResult opens a popup that calls SeekObject, which tears the animation down and runs
 * CardReset to clear the selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Shield.SceneController;
using Shield.SceneController.Enhance;
using Shield.Inventory;
using Shield.Dialog;

public class TransmissionScene : BaseScene, IEvolutionEffect
{
    /// <summary>
    /// Holds the chosen materials; its item objects are the ones flown into the base card during
    /// the animation.
    /// </summary>
    [SerializeField]
    private MiniTransmissionInventory miniInventory;
    /// <summary>
    /// Covers the material area with the "CanNotTransmission" text whenever the base card has
    /// reached its maximum awaken count.
    /// </summary>
    [SerializeField]
    private GameObject miniInvenBlockingCover;
    /// <summary>
    /// Blocks the mini inventory from the button press until the dialog is declined, the server
    /// replies, or the screen is reset.
    /// </summary>
    [SerializeField]
    private GameObject alphaZerominiInvenBlockingCover;
    [SerializeField]
    private TransmissionInventory inventory;
    [SerializeField]
    private GameObject BaseCardParent;
    [SerializeField]
    private MainCardFrame baseCharacterCard;
    /// <summary>
    /// Selected element objects copied from the inventory selector; its count sets the gold cost.
    /// </summary>
    public List<GameObject> materialCharacterList;

    [SerializeField]
    private TransmissionStatusUp skillUpArrow;

    [SerializeField]
    private TransmissionGoldCalculator goldViewer;

    [SerializeField]
    private TransmissionBaseCardInfo baseCardInformation;

    [SerializeField]
    private ExtButton transmissionButton;

    [SerializeField]
    private Color transmissionButtonNormalColor;

    public GameObject skipButton;
    public List<GameObject> hideAndSeekObject;

    private GameObject transmissionResultPopup;
    private List<GameObject> sphereEffectList;
    /// <summary>
    /// Stats before the awakening, taken from the card in EvolutionButton; paired with
    /// characterInfo (after) for the result popup.
    /// </summary>
    private CharacterTransmissionInfo preCharacterInfo;
    private CharacterTransmissionInfo characterInfo;
    private CharacterInventoryItem nextCharacterInventoryItem;

    public CharacterInventoryItem currentBaseCharacter;
    /// <summary>
    /// The material items whose ids are sent to the server and which are removed from the inventory
    /// list after the awakening.
    /// </summary>
    public List<CharacterInventoryItem> currentMaterialCharacters;

    /// <summary>
    /// Saved in HideObject and restored in CardReset, because the animation moves the base card.
    /// </summary>
    private Vector3 baseMainCardFramePosition;
    /// <summary>
    /// True from a successful server reply until CardReset; while set, SelectMaterialCharacter
    /// ignores presses.
    /// </summary>
    private bool isAnimationPlaying;
    private SelectionMode mode;

    public enum SelectionMode {
        SelectBaseCharacter,
        SelectMaterialCharacters
    }

    public enum Success
    {
        Default,
        Normal,
        Rare,
        SuperRare
    }

    #region Unity & Override Methods
    void Awake()
    {
        this.mode = SelectionMode.SelectBaseCharacter;
        // The button stays grey until a base and at least one affordable material are chosen.
        this.ButtonisEnabled(false);
        // The selection callback is the GameObject overload; the parameterless overload below only
        // builds the frame.
        this.inventory.SetSelectionEndDelegate(SetBaseCharacterCard);
        this.materialCharacterList = new List<GameObject>();
        this.currentMaterialCharacters = new List<CharacterInventoryItem>();
        this.currentBaseCharacter = null;
        this.isAnimationPlaying = false;

        this.SetBaseCharacterCard();
    }

    /// <summary>
    /// Loads the card frame under BaseCardParent at 115.5 units up and 0.92 scale, the same scale
    /// CardReset restores; clicking its image reopens base selection, and it stays inactive until a
    /// base is picked.
    /// </summary>
    void SetBaseCharacterCard()
    {
        GameObject go = NGUITools.AddChild(this.BaseCardParent, ObjectLoader.Load("Prefabs/UI/CardFrame/Card_Frame", false) as GameObject);
        go.transform.localPosition = Vector3.up * 115.5f;
        go.transform.localScale = Vector3.one * 0.92f;
        this.baseCharacterCard = go.GetComponent<MainCardFrame>();
        this.baseCharacterCard.image.gameObject.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() => {
            this.SelectBaseCharacter();
        }));
        go.SetActive(false);
    }

    public override void Start() {
        this.mode = SelectionMode.SelectBaseCharacter;
        this.inventory.TurnOnInventory(this.mode);
        base.Start();
        this.baseCardInformation.SetBaseCardInformation(null);
        // Adds the quick bar to the objects hidden during the animation and shown again in
        // SeekObject.
        this.hideAndSeekObject.Add(SceneManager.Instance.QuickBar);

        // The tutorial check runs while the per-nickname stored value is below 255; a missing key
        // reads as 0, so it runs.
        if(PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_SelectionTutorial", 0) < 255)
        {
            SelectionTutorialManager.Instance.CheckFlagState(this.gameObject);
        }
    }   

    public void ButtonisEnabled(bool isEnabled)
    {
        if(isEnabled){
            GameButtons.SetButtonTouchable(this.transmissionButton, true, this.transmissionButtonNormalColor, true);
        } else {
            GameButtons.SetButtonTouchable(this.transmissionButton, false, Color.gray, true);
        }
    }

    public void EvolutionButton()
    {
        SoundManager.Instance.SoundEffectPlay("sound/SE_0006");
        // The click sound plays even when the press is rejected for a missing base, no materials
        // or too little gold.
        if (this.currentBaseCharacter == null || this.currentMaterialCharacters.Count == 0 || !this.goldViewer.IsEnoughGold()) {
            return;
        }

        // Disabled while the confirmation is open; SelectNo or a failed reply turns it back on.
        this.ButtonisEnabled(false);

        this.preCharacterInfo = new CharacterTransmissionInfo(baseCharacterCard.characterInfo.awakenCount, baseCharacterCard.characterInfo.skillLevel, baseCharacterCard.characterInfo.HP, baseCharacterCard.characterInfo.attackDamage, baseCharacterCard.characterInfo.breakAttackDamage);

        // If any material is itself awakened, confirmation takes two steps: the first dialog's Yes
        // opens the material warning, whose Yes calls SelectOk.
        if(this.CheckMaterialAwakenCount())
        {
            new DialogTools(string.Empty, "TransmissionWarnning", DialogType.Confirm, OpenMaterialWarningDialog, SelectNo);
        }
        else
        {
            new DialogTools(string.Empty, "TransmissionWarnning", DialogType.Confirm, SelectOk, SelectNo);
        }


        this.alphaZerominiInvenBlockingCover.SetActive(true);
    }

    private void OpenMaterialWarningDialog()
    {
        new DialogTools(string.Empty, "TransmissionMaterialWarning", DialogType.Confirm, SelectOk, SelectNo);
    }

    /// <summary>
    /// Returns true at the first non-null material with an awaken count above zero; an empty list
    /// returns false.
    /// </summary>
    private bool CheckMaterialAwakenCount()
    {
        foreach( CharacterInventoryItem a in this.currentMaterialCharacters )
        {
            if( a != null && a.awakenCount > 0 )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Serves as the No handler of both dialogs, undoing what EvolutionButton locked.
    /// </summary>
    public void SelectNo() {
        this.ButtonisEnabled(true);
        this.alphaZerominiInvenBlockingCover.SetActive(false);
    }

    public void SelectOk() {
        SoundManager.Instance.OKSoundPlay();
        CServer.Instance.Character.AwakenCharacter(currentBaseCharacter.characterId, currentMaterialCharacters.Select(a => a.characterId).ToList(),
            r => {
                if (!r.isError) {
                    this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = false;

                    // The first element of the reply's "result" array is mapped into the awakened
                    // character.
                    var jsonData = r.json.FirstArrayData("result");
                    this.nextCharacterInventoryItem = LitJson.JsonMapper.ToObject<CharacterInventoryItem>(jsonData.ToJson());

                    this.characterInfo = new CharacterTransmissionInfo(nextCharacterInventoryItem.awakenCount, nextCharacterInventoryItem.skillLevel, nextCharacterInventoryItem.HP, nextCharacterInventoryItem.attackDamage, nextCharacterInventoryItem.breakAttackDamage);
                    // Only the account's cached awaken count is updated here; CardReset later
                    // re-reads the base from the account so the card shows it.
                    AccountManager.Instance.Account.inventory.FindCharacter(currentBaseCharacter.characterId).awakenCount = nextCharacterInventoryItem.awakenCount;

                    this.isAnimationPlaying = true;

                    // HideObject must run before the animation is set up, because it fills
                    // sphereEffectList, which is handed to MaterialMove.
                    this.HideObject();

                    // The animation component gets the materials, target card, sphere effects and
                    // effect prefab, plus callbacks to show the skip button and update the card.
                    MaterialMove mm = this.gameObject.AddComponent<MaterialMove>();
                    mm.enhanceMaterials = this.miniInventory.GetItemObjectList().ToArray();
                    mm.enhanceTargetCardFrame = this.baseCharacterCard.gameObject;
                    mm.sphereEffectList = this.sphereEffectList;
                    mm.EnhanceEffectAnimation = Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/TransmissionEffect", false)) as GameObject;
                    mm.SkipButtonActivate = SkipButtonActivate;
                    mm.CardUpdateCall = CardUpdate;
                    this.alphaZerominiInvenBlockingCover.SetActive(false);

                } else {
                    // On a server error the screen returns to its pre-confirmation state with the
                    // selection kept.
                    this.ButtonisEnabled(true);
                    this.alphaZerominiInvenBlockingCover.SetActive(false);
                }
            });
    }

    /// <summary>
    /// The popup gets the before and after snapshots and SeekObject as its callback.
    /// </summary>
    public void EvolutionResult() {
        this.transmissionResultPopup = Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/TransmissionResult", false)) as GameObject;
        TransmissionResult transmissionResult = this.transmissionResultPopup.GetComponent<TransmissionResult>();
        transmissionResult.Create(preCharacterInfo, characterInfo, SeekObject);
    }

    public void HideObject() {
        this.baseMainCardFramePosition = this.baseCharacterCard.transform.localPosition;
        this.sphereEffectList = new List<GameObject>();
        // Each material is moved under the base card's parent so both share one coordinate space,
        // and gets a sphere effect as a child.
        foreach (GameObject GO in this.miniInventory.GetItemObjectList()) {
            GO.transform.parent = this.baseCharacterCard.gameObject.transform.parent;
            GO.SetActive(false);
            GO.SetActive(true);
            var sphereEffect = Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereEffect", false)) as GameObject;
            sphereEffect.transform.parent = GO.transform;
            sphereEffect.transform.localScale = Vector3.one;
            this.sphereEffectList.Add(sphereEffect);
        }

        foreach (GameObject GO in this.hideAndSeekObject) {
            GO.SetActive(false);
        }
    }

    /// <summary>
    /// Needs the MaterialMove component that only a successful SelectOk adds; it destroys the
    /// component and its effect, then resets the screen.
    /// </summary>
    public void SeekObject() {
        foreach (GameObject GO in this.hideAndSeekObject) {
            GO.SetActive(true);
        }

        Destroy(base.GetComponent<MaterialMove>().EnhanceEffectAnimation);
        Destroy(base.GetComponent<MaterialMove>());
        this.CardReset();
    }

    public void SkipButtonActivate() {
        this.skipButton.SetActive(true);
    }

    public void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true) {
        this.baseCharacterCard.SetCard(enhancedCharacter, activeValue);
    }

    public void CardReset() {
        this.isAnimationPlaying = false;
        // Removes the consumed materials from the inventory list before the selection lists are
        // cleared.
        this.inventory.DeleteMaterialInItemList(currentMaterialCharacters);
        this.inventory.itemSelector.AllClear();
        this.materialCharacterList.Clear();
        this.currentMaterialCharacters.Clear();
        this.miniInventory.ResetMaterialCharacter(new List<GameObject>());
        this.alphaZerominiInvenBlockingCover.SetActive(false);
        
        // Replaces the base with the account's entry, which carries the awaken count written on
        // the server reply.
        var a = AccountManager.Instance.Account.inventory.FindCharacter(this.currentBaseCharacter.characterId);
        this.currentBaseCharacter = a;
        this.inventory.RefreshElement(this.currentBaseCharacter);

        this.baseCharacterCard.UpdateDepth(3);
        this.baseCardInformation.SetBaseCardInformation(this.currentBaseCharacter);
        Destroy(this.baseCharacterCard.GetComponent<Animator>());
        Destroy(this.transmissionResultPopup);
        this.baseCharacterCard.transform.localPosition = baseMainCardFramePosition;
        this.baseCharacterCard.transform.localScale = Vector3.one * 0.92f;
        // Zero materials, so the cost shown drops back to the base-only amount.
        this.goldViewer.CalculateGold(currentBaseCharacter, 0);

        this.skillUpArrow.gameObject.SetActive(false);
        this.baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = true;
        this.ButtonisEnabled(false);

        // Same maximum-awaken check as on base selection, but the limit comes from the table row
        // for the card's template id.
        if(this.baseCharacterCard.characterInfo.awakenCount >= TableManager.Instance.GetDataByKey<CharacterData>(this.baseCharacterCard.characterInfo.templateId).maxAwakenCount)
        {
            this.miniInvenBlockingCover.SetActive(true);
            this.miniInvenBlockingCover.GetComponentInChildren<RecursiveLocalize>().key = Localization.Get("CanNotTransmission");
            this.miniInvenBlockingCover.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
        }
        else
        {
            this.miniInvenBlockingCover.SetActive(false);
        }

    }
    #endregion

    #region Selection Button Methods

    public void SelectBaseCharacter()
    {
        this.mode = SelectionMode.SelectBaseCharacter;
        inventory.gameObject.SetActive(true);
        this.inventory.TurnOnInventory(this.mode);
    }

    /// <summary>
    /// Needs the MaterialMove component, so it only works while the animation is running.
    /// </summary>
    public void EffectAnimationSkip()
    {
        base.GetComponent<MaterialMove>().SkipEnhanceEffectAnimation();
    }

    void SetBaseCharacterCard(GameObject selectedObject)
    {
        // A null selection leaves the current card untouched.
        if (selectedObject != null)
        {
            CharacterInventoryItem card = selectedObject.GetComponent<CharacterElement>().character;
            this.baseCharacterCard.gameObject.SetActive(true);
            this.baseCharacterCard.SetCard(card);

            this.baseCharacterCard.UpdateDepth(3);
            this.baseCardInformation.SetBaseCardInformation(card);
            this.alphaZerominiInvenBlockingCover.SetActive(false);

            // Re-reads the selector so the mini inventory matches what is still selected after the
            // base changes.
            RefreshSelectedMaterialList();
            this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
            this.goldViewer.CalculateGold(card, 0);
            // Passing null materials hides the skill-up indicator.
            this.skillUpArrow.SetData(card, null);
            this.ButtonisEnabled(false);

            if(card.awakenCount >= selectedObject.GetComponent<CharacterElement>().characterData.maxAwakenCount)
            {
                this.miniInvenBlockingCover.SetActive(true);
                this.miniInvenBlockingCover.GetComponentInChildren<RecursiveLocalize>().key = Localization.Get("CanNotTransmission");
                this.miniInvenBlockingCover.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
            }
            else
            {
                this.miniInvenBlockingCover.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignored while the animation plays or while no base character is set.
    /// </summary>
    public void SelectMaterialCharacter()
    {
        if(this.isAnimationPlaying){
            return;
        }
        SoundManager.Instance.OKSoundPlay();
        if (this.currentBaseCharacter != null)
        {
            this.mode = SelectionMode.SelectMaterialCharacters;
            inventory.gameObject.SetActive(true);
            this.inventory.TurnOnInventory(this.mode);
        }
    }

    public void Details(string characterId)
    {
        SceneManager.Instance.SetCharacterDetailData(AccountManager.Instance.Account.inventory.FindCharacter(characterId));
        SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
    }

    public override void Close() {
        base.Close();
    }
    #endregion

    /// <summary>
    /// Pulls the selection into both lists: materialCharacterList holds element objects,
    /// currentMaterialCharacters their items via frameMaker.character. With two materials the gold
    /// is calculated for two, and the button turns on only if that amount is affordable.
    /// </summary>
    public void CompleteSelectionCharacter()
    {
        this.RefreshSelectedMaterialList();
        this.miniInventory.ResetMaterialCharacter(this.materialCharacterList);
        this.inventory.gameObject.SetActive(false);
        this.currentMaterialCharacters.Clear();
        this.currentMaterialCharacters = this.materialCharacterList.Select(it=>it.GetComponent<CharacterElement>().frameMaker.character).ToList();
        this.goldViewer.CalculateGold(this.currentBaseCharacter, this.materialCharacterList.Count);
        this.skillUpArrow.SetData(this.currentBaseCharacter, this.currentMaterialCharacters);
        ButtonisEnabled(this.goldViewer.IsEnoughGold() && this.materialCharacterList.Count > 0);
    }

    /// <summary>
    /// Rebuilt from scratch, so items deselected in the selector also drop out here.
    /// </summary>
    void RefreshSelectedMaterialList()
    {
        this.materialCharacterList.Clear();
        foreach (GameObject GO in inventory.itemSelector.GetSelectedObjectList())
        {
            this.materialCharacterList.Add(GO);
        }
    }
}
