/*
 * Runs the limit break screen: the player picks a base character, and the required materials and
 * gold appear in a mini inventory and gold calculator. The button sends the request to the server.
 * On success the updated character is stored, the materials and sphere effects are moved under the
 * card, and a MaterialMove component plays the effect and calls back CardUpdate and
 * SkipButtonActivate. EvolutionResult opens the result popup, whose close calls SeekObject to show
 * the hidden objects again, remove the effect and reset the card and materials. The button is
 * enabled only after CanLimitBreak passes.
 */
using System.Collections.Generic;
using LitJson;
using Shield;
using Shield.Inventory;
using Shield.SceneController;
using Shield.SceneController.Enhance;
using UnityEngine;

public class LimitBreakScene : BaseScene, IEvolutionEffect
{
    
    public MiniLimitBreakInventory miniInventory;
    public GameObject miniInvenBlockingCover;
    [SerializeField]
    GameObject alphaZerominiInvenBlockingCover;
    public LimitBreakInventory inventory;
    public GameObject selectedBaseCharacter;
    public MainCardFrame baseCharacterCard;
    public LimitBreakGoldCalculator goldViewer;
    public BaseCardInfoSetter baseCardInformation;
    public GameObject limitBreakResultPopup;

    [SerializeField]
    ExtButton limitBreakButton;

    [SerializeField]
    Color limitBreakButtonNormalColor;

    public GameObject skipButton;

    /// <summary>
    /// Objects hidden by HideObject during the effect and shown again by SeekObject. Start adds the
    /// quick bar to this list.
    /// </summary>
    public List<GameObject> hideAndSeekObject;
    List<GameObject> sphereEffectList;

    /// <summary>
    /// Before and after snapshots passed to the result popup.
    /// </summary>
    CharacterLimitBreakInfo preCharacterLimitBreakInfo;
    CharacterLimitBreakInfo characterLimitBreakInfo;

    CharacterInventoryItem nextCharacterInventoryItem;

    Vector3 baseMainCardFramePosition;

    bool isAnimationPlaying;

    void Awake()
    {
        // The button stays disabled until a base character is chosen.
        ButtonisEnabled(false);
        isAnimationPlaying = false;
    }

    public void ButtonisEnabled(bool isEnabled)
    {
        if(isEnabled)
        {
            GameButtons.SetButtonTouchable(limitBreakButton, true, limitBreakButtonNormalColor);
        }
        else
        {
            GameButtons.SetButtonTouchable(limitBreakButton, false, Color.gray);
        }
        
    }

    public override void Start(){
        inventory.Initialize();
        base.Start();
        baseCardInformation.SetBaseCardInformation(null);

        hideAndSeekObject.Add(SceneManager.Instance.QuickBar);
    }

    public void EvolutionButton(){

        SoundManager.Instance.SoundEffectPlay("sound/SE_0006");

        alphaZerominiInvenBlockingCover.SetActive(true);

        isAnimationPlaying = true;
        // The button is disabled before the check and the request, so further taps cannot send a
        // second request.
        ButtonisEnabled(false);

        if(CanLimitBreak())
        {
            CharacterInventoryItem base_character = baseCharacterCard.characterInfo;
            // The before snapshot is taken from the card's character before the server changes it.
            preCharacterLimitBreakInfo = new CharacterLimitBreakInfo(base_character.level, 
                CharacterLimitBreak.getMaxLevel(base_character.templateId, base_character.limitBreakCount),
                base_character.accessorySlot, 
                CharacterLimitBreak.getMaxSlot(base_character.templateId));

            // The selected object's name serves as the character id.
            string baseCharacterId = selectedBaseCharacter.name;

            CServer.Instance.Character.CharacterLimitBreak( baseCharacterId, miniInventory.GetMaterialItemDataArray(),
                (r) =>
                {
                    if( !r.isError) {

                        // The card's collider is off during the effect, and CardReset turns it
                        // back on.
                        baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = false;
                        // The first element of the "result" array is read as the updated
                        // character.
                        JsonData jsonList = r.json.FirstArrayData("result");

                        nextCharacterInventoryItem = JsonMapper.ToObject<CharacterInventoryItem>(jsonList.ToJson());
                        characterLimitBreakInfo = new CharacterLimitBreakInfo(nextCharacterInventoryItem.level, 
                                                    CharacterLimitBreak.getMaxLevel(nextCharacterInventoryItem.templateId, nextCharacterInventoryItem.limitBreakCount),
                                                    nextCharacterInventoryItem.accessorySlot,
                                                    CharacterLimitBreak.getMaxSlot(nextCharacterInventoryItem.templateId));

                        // HideObject must run before MaterialMove is set up, because it builds the
                        // sphereEffectList assigned below.
                        HideObject();

                        MaterialMove matrialMove = gameObject.AddComponent<MaterialMove>();

                        matrialMove.enhanceMaterials = miniInventory.GetMaterialObjectList().ToArray();
                        matrialMove.enhanceTargetCardFrame = baseCharacterCard.gameObject;                        
                        matrialMove.sphereEffectList = sphereEffectList;

                        //  미니 인벤토리의 카드 프레임을 연출 애니메이션을 표현하기 위한 프리팹의 Resource를 대입함
                        matrialMove.EnhanceEffectAnimation = Instantiate( ObjectLoader.Load( "Prefabs/UI/Enhancement/LimitBreakEffect", false ) ) as GameObject;
                        matrialMove.SkipButtonActivate += SkipButtonActivate;
                        matrialMove.CardUpdateCall += CardUpdate;

                        // end
                        alphaZerominiInvenBlockingCover.SetActive(false);

                    } else {
                        // On a server error the button and mini inventory become usable again so
                        // the player can retry.
                        ButtonisEnabled( true );
                        alphaZerominiInvenBlockingCover.SetActive( false );
                    }
                }
            );
        }
    }

    public void SkipButtonActivate()
    {
        skipButton.SetActive(true);
    }

    public void SelectBaseCharacter()
    {
        inventory.TurnOnInventory();
        inventory.SetSelectionEndDelegate(AfterSelection);
    }

    public void AfterSelection(GameObject selectedObject)
    {
        // Stored even when the selection is null.
        selectedBaseCharacter = selectedObject;
        if(selectedObject != null)
        {
            // With a null selection, selectedBaseCharacter is cleared and the button turned off,
            // but the card is left as it was.
            CharacterInventoryItem baseCharacter = selectedObject.GetComponent<CharacterElement>().frameMaker.character;

            SetBaseCharacterCard( baseCharacter );
            SetMaterialItem( baseCharacter );

            // Runs after SetMaterialItem, so the gold need for this character is computed before
            // CanLimitBreak checks IsEnoughGold.
            ButtonisEnabled( CanLimitBreak() );
        }
        else
        {
            ButtonisEnabled( false );
        }
    }

    public void HideObject()
    {
        // Saved so CardReset can move the card back after the effect.
        baseMainCardFramePosition = baseCharacterCard.transform.localPosition;

        sphereEffectList = new List<GameObject>();

        foreach (var material in miniInventory.GetMaterialObjectList())
        {
            // Each material gets its own container under the card, and that container also holds
            // the material's sphere effect.
            GameObject parentObject = NGUITools.AddChild (baseCharacterCard.gameObject);

            material.transform.parent = parentObject.transform;
            // To Set Tweener Origin Value
            // Because Tweener Value Is Origin Local Position (1st Disabled)
            material.SetActive(false);
            material.SetActive(true);

            GameObject sphereEffect = Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereEffect", false)) as GameObject;

            sphereEffect.transform.parent = parentObject.transform;
            sphereEffect.transform.localScale = Vector3.one;

            sphereEffectList.Add(sphereEffect);

        }
        
        // Clears the screen for the effect; SeekObject reverses this.
        foreach (var obj in hideAndSeekObject)
        {
            obj.SetActive(false);
        }
    }

    public void EvolutionResult()
    {
        limitBreakResultPopup = Instantiate(ObjectLoader.Load
            ("Prefabs/UI/Enhancement/LimitBreakResult", false)) as GameObject;

        LimitBreakResult limitBreakResult = limitBreakResultPopup.GetComponent<LimitBreakResult>();

        // SeekObject becomes the popup's close callback.
        limitBreakResult.Create(preCharacterLimitBreakInfo, characterLimitBreakInfo, SeekObject);
    }

    public void SeekObject()
    {
        foreach (var obj in hideAndSeekObject)
        {
            obj.SetActive(true);
        }
        
        // The effect animation is destroyed before the component that references it.
        Destroy(gameObject.GetComponent<MaterialMove>().EnhanceEffectAnimation);

        Destroy(gameObject.GetComponent<MaterialMove>());
        
        CardReset();
        // Recomputes materials and gold for the character after the break, so the CanLimitBreak
        // check below uses the new need.
        SetMaterialItem(baseCharacterCard.characterInfo);

        ButtonisEnabled(CanLimitBreak());
    }

    public void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true)
    {
        baseCharacterCard.SetCard(enhancedCharacter, activeValue);
    }

    public void CardReset()
    {
        inventory.itemSelector.AllClear();
        miniInvenBlockingCover.SetActive(false);

        isAnimationPlaying = false;
        alphaZerominiInvenBlockingCover.SetActive(false);

        // Fetched again from the account by the selected object's name, so the values after the
        // break are shown.
        CharacterInventoryItem baseCharacter = AccountManager.Instance.Account.inventory.FindCharacter(selectedBaseCharacter.name);
        inventory.RefreshElement(baseCharacter);

        baseCharacterCard.UpdateDepth(3);
        baseCardInformation.SetBaseCardInformation(baseCharacter);

        Destroy(baseCharacterCard.GetComponent<Animator>());
        Destroy(limitBreakResultPopup);

        baseCharacterCard.transform.localPosition = baseMainCardFramePosition;
        baseCharacterCard.transform.localScale = Vector3.one * 0.92f;

        // With 0 materials the need becomes 0 here. SeekObject then calls SetMaterialItem, which
        // recomputes it.
        goldViewer.CalculateGold(baseCharacter, 0);

        baseCharacterCard.image.gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    public void SetBaseCharacterCard(CharacterInventoryItem baseCharacter)
    {
        baseCharacterCard.gameObject.SetActive(true);

        baseCharacterCard.SetCard(baseCharacter, true);

        baseCharacterCard.UpdateDepth(3);
        alphaZerominiInvenBlockingCover.SetActive(false);

        baseCardInformation.SetBaseCardInformation(baseCharacter);

        miniInvenBlockingCover.SetActive(false);

    }

    public void SetMaterialItem(CharacterInventoryItem baseCharacter)
    {
        // A character at or above its maximum limit break count gets the blocking cover, an empty
        // material list and a gold need of 0.
        if( baseCharacter.limitBreakCount
            >= TableManager.Instance.GetDataByKey<CharacterData>(baseCharacter.templateId).maxLimitBreakCount ) {
            miniInvenBlockingCover.SetActive(true);
            miniInvenBlockingCover.GetComponentInChildren<RecursiveLocalize>().key =
                Localization.Get("CanNotLimitBreak");
            miniInvenBlockingCover.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
            miniInventory.ClearList();
            goldViewer.CalculateGold(baseCharacter, 0);
        }
        else {
            miniInvenBlockingCover.SetActive(false);
            CharacterData.LimitBreakCondition[] materialItem
                = TableManager.Instance.GetDataByKey<CharacterData>(baseCharacter.templateId).limitBreakCondition;

            miniInventory.SetMaterialItem(materialItem);

            // The cost counts the condition entries. For example, rank R with 2 conditions needs
            // 3000 × 2 = 6000 gold.
            goldViewer.CalculateGold(baseCharacter, materialItem.Length);
        }
    }

    /// <summary>
    /// Fails on too little gold (based on the last CalculateGold), on a maxed limit break count, or
    /// on any missing or short material.
    /// </summary>
    private bool CanLimitBreak()
    {
        if (!goldViewer.IsEnoughGold())
            return false;

        if(baseCharacterCard.characterInfo.limitBreakCount >= TableManager.Instance.GetDataByKey<CharacterData>(baseCharacterCard.characterInfo.templateId).maxLimitBreakCount)
        {
            return false;
        }

        CharacterInventoryItem tempCharacter = AccountManager.Instance.Account.CharacterInventory[selectedBaseCharacter.name];
        CharacterData.LimitBreakCondition[] tempMaterialList 
            = TableManager.Instance.GetDataByKey<CharacterData>( tempCharacter.templateId ).limitBreakCondition;

        for (int i = 0; i < tempMaterialList.Length; i++)
        {
            // Null conditions are skipped. A material that is absent or held in a lower count than
            // required fails the check; for example, holding 1 of 2 needed returns false.
            if (tempMaterialList[i] == null) continue;
            MaterialInventoryItem tempMaterial = AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(tempMaterialList[i].templateId);

            if( tempMaterial == null ) {
                return false;
            }

            if( tempMaterial.count < tempMaterialList[ i ].count) {
                return false;
            }
        }

        return true;
    }

    //-------------------
    //  Button Callbacks
    public void EffectAnimationSkip()
    {
        // Only valid while a MaterialMove component exists, that is, during the effect.
        gameObject.GetComponent<MaterialMove>().SkipEnhanceEffectAnimation();
    }

    // go to character detail information scene
    public void Details(string characterId){
        SceneManager.Instance.SetCharacterDetailData(AccountManager.Instance.Account.inventory.FindCharacter(characterId));
        SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
    }

    // close current scene
    public override void Close() {
        base.Close();
    }
}
