/*
 * Drives the raid boss screen. Start compares the clock with the configured raid dates to show a
 * preview panel, the active panel, or neither. Awake chains three server calls and only then
 * builds one list entry per boss in the account. Picking a boss loads its details into a popup.
 * Attacking sets the power and its BP cost, then leads through companion choice and deck choice to
 * the mission start. selectedRaidboss, selectedPower, consumeBP and selectedEpisode carry the
 * player's choices between these steps. Each panel pushes a back-button handler that its Close
 * method pops.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using LitJson;
using Shield;
using UniRx;
using Dialog = Shield.Dialog;
using Story = Shield.Story;
using StoryLink = Shield.StoryLink;

public class RaidbossScene : BaseScene {
    [SerializeField] GameObject previewRaidParentObject;
    [SerializeField] UITexture previewImage;
    [SerializeField] UILabel previewRaidStartDate;
    [SerializeField] GameObject currentRaidParentObject;
    [SerializeField] UITexture raidbossImage;
    /// <summary>
    /// Static, so the boss image downloaded once is reused by later instances of this scene.
    /// </summary>
    static private Texture raidbossTexture;
    [SerializeField] UILabel periodFrom;
    [SerializeField] UILabel periodTo;
    [SerializeField] UI2DSprite raidPointIcon;
    [SerializeField] UILabel raidPoint;
    [SerializeField] RaidbossDetailPopup raidbossDetailPopup;
    [SerializeField] SelectDeck selectDeck;
    [SerializeField] GameObject selectCompanion;
    [SerializeField] GameObject raidbossTemplate;
    [SerializeField] UIGrid grid;

    private List<GameObject> raidbossList = new List<GameObject>();
    private StoryLink.Struct.Episode selectedEpisode;
    /// <summary>
    /// Written only by the selectedPower setter; it holds the BP cost of the chosen attack.
    /// </summary>
    private int consumeBP;
    private Raidboss.RaidPower _selectedPower;
    private Raidboss.RaidPower selectedPower {
        get { return _selectedPower; }
        set {
            _selectedPower = value;

            // Normal costs 1 BP, Power 3 and FullPower 5. Any other value keeps the previous cost.
            switch(value){
                case Raidboss.RaidPower.Normal:
                consumeBP = 1;
                break;

                case Raidboss.RaidPower.Power:
                consumeBP = 3;
                break;

                case Raidboss.RaidPower.FullPower:
                consumeBP = 5;
                break;
            }
        }
    }

    /// <summary>
    /// Mirrors the account's raid point and rewrites the label on each change. Disposed in
    /// OnDestroy, which ends the subscription.
    /// </summary>
    private UniRx.ReactiveProperty<int> rxRaidPoint;
    private Raidboss selectedRaidboss;

    void Awake(){
        rxRaidPoint = AccountManager.Instance.Account.raidPoint.ToReactiveProperty();
        rxRaidPoint.Subscribe(raidPoint => {
            this.raidPoint.text = raidPoint.ToString();
        });

        raidPointIcon.sprite2D = ObjectLoader.Load("RaidResources/Image/RaidPointIcon", false) as Sprite;
        selectedEpisode = new StoryLink.Struct.Episode();

        // The nested callbacks force the order stranger list, raid point, boss list.
        // MakeRaidbossList runs only after the third call has answered.
        CServer.Instance.Friend.GetStrangerFriendList(r => {
            Debug.Log("Success get StrangerFriendList");
            CServer.Instance.User.GetRaidPoint(r2 => {
                CServer.Instance.Raidboss.GetRaidbossList(r3 => {
                    MakeRaidbossList();
                });
            });
        });
    }

    void OnDestroy(){
        rxRaidPoint.Dispose();
    }

    public override void Start(){
        // The bounds are inclusive. If now equals startDate, the first branch wins and the active
        // panel shows. Only a time after closeDate reaches the last branch.
        if(Configuration.Instance.CommonConfig.raidMode.startDate <= System.DateTime.Now && System.DateTime.Now <= Configuration.Instance.CommonConfig.raidMode.closeDate){
            previewRaidParentObject.SetActive(false);
            currentRaidParentObject.SetActive(true);
            
            StartCoroutine(InitRaidbossPeriod());
        }else if(System.DateTime.Now <= Configuration.Instance.CommonConfig.raidMode.startDate){
            previewRaidParentObject.SetActive(true);
            currentRaidParentObject.SetActive(false);

            StartCoroutine(InitRaidbossPreview());
        }else{
            previewRaidParentObject.SetActive(false);
            currentRaidParentObject.SetActive(false);
            // In the closed case no image is needed, so base.Start runs at once. The coroutines
            // call it only after their labels are filled.
            base.Start();
        }
    }

    IEnumerator InitRaidbossPeriod(){
        UnityEngine.Debug.Log("InitRaidbossPeriod()");
        // The image is fetched only while the static texture is still unset.
        if(raidbossTexture == null){
            WWW www = new WWW(Configuration.Instance.GetUrl(Configuration.Instance.CommonConfig.raidbossImagePath));
            yield return www;
            raidbossTexture = www.texture;
        }
        raidbossImage.mainTexture = raidbossTexture;
        // The period labels show startDate and endDate, while the window tested in Start ends at
        // closeDate.
        periodFrom.text = Configuration.Instance.CommonConfig.raidMode.startDate.ToString("MM/dd HH:mm");
        periodTo.text = Configuration.Instance.CommonConfig.raidMode.endDate.ToString("MM/dd HH:mm");
        base.Start();

        // The meeting animation starts one frame after base.Start.
        yield return null;
        // When RaidData marks a boss as met, a meeting prefab is added under this scene and plays
        // for that boss.
        if(RaidData.Instance.met){
            GameObject raidbossMeeting = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/RaidbossMeeting", false) as GameObject);
            raidbossMeeting.GetComponent<RaidbossMeeting>().SetMeetingRaidboss(RaidData.Instance.metRaidboss);
            raidbossMeeting.GetComponent<RaidbossMeeting>().StartAnimation();
        }
    }

    IEnumerator InitRaidbossPreview(){
        UnityEngine.Debug.Log("InitRaidbossPreview()");
        if(raidbossTexture == null){
            WWW www = new WWW(Configuration.Instance.GetUrl(Configuration.Instance.CommonConfig.raidbossImagePath));
            yield return www;
            raidbossTexture = www.texture;
        }
        previewImage.mainTexture = raidbossTexture;
        // The black tint shows the boss only as a dark shape until the raid opens. The start date
        // is printed with its year.
        previewImage.color = Color.black;
        previewRaidStartDate.text = Configuration.Instance.CommonConfig.raidMode.startDate.ToString("yyyy/MM/dd HH:mm");
        base.Start();
    }

    void MakeRaidbossList(){
        // The template is active while it is cloned, so every copy starts active. It is then
        // hidden again so only the copies show.
        raidbossTemplate.SetActive(true);
        foreach(Raidboss raidboss in AccountManager.Instance.Account.Raidboss.Values){
            GameObject element = NGUITools.AddChild(grid.gameObject, raidbossTemplate);
            RaidbossElement raidbossElement = element.GetComponent<RaidbossElement>();
            raidbossElement.Init(raidboss);
            raidbossList.Add(element);
        }
        raidbossTemplate.SetActive(false);
        grid.Reposition();
    }

    public void OnSelectRaidboss(GameObject raidbossElement){
        List<Participant> participantList = new List<Participant>();
        RaidbossElement element = raidbossElement.GetComponent<RaidbossElement>();

        // After the response, the element is re-read from the account's boss dictionary by the
        // same id, and that entry becomes the selected boss.
        CServer.Instance.Raidboss.GetRaidboss(element.raidboss.raidbossId,(res) => {
            element.Init(AccountManager.Instance.Account.Raidboss[element.raidboss.raidbossId]);
            selectedRaidboss = element.raidboss;

            JsonData resultJson = res.json.FirstArrayData("result");
            // Participants are read only if the result has a non-null, typed "participant" entry.
            // Otherwise the popup gets an empty list.
            if(CServer.Instance.Raidboss.jsonContainsKey(resultJson,"participant") && resultJson["participant"] != null && resultJson["participant"].GetJsonType() != JsonType.None){
                JsonData participantJson = resultJson["participant"];
                for(int i = 0; i < participantJson.Count; i++){
                    JsonData json = participantJson[i];
                    // Each entry is turned back into JSON text and mapped into a Participant.
                    Participant participant = JsonMapper.ToObject<Participant>(json.ToJson());
                    participantList.Add(participant);
                }
            }

            raidbossDetailPopup.gameObject.SetActive(true);
            raidbossDetailPopup.Init(selectedRaidboss,participantList); 
        });
    }

    public void OnAttackRaidboss(string buttonName){
        // The clicked button's name picks the power. Through the setter it also sets consumeBP, so
        // a "FullPower" button needs 5 BP.
        selectedPower = StringToEnumConverter.Convert<Raidboss.RaidPower>(buttonName, true);

        // This checks the BP known on the client. The server can still refuse with BPNotEnough,
        // which is handled below.
        if(AccountManager.Instance.Account.BP.Value < consumeBP){
            MakeBPShortagePopup();
            return;
        }

        selectCompanion.SetActive(true);
        selectDeck.SetTitle(selectedRaidboss,selectedPower);
        // The back button now closes the companion panel.
        BackButtonManager.Instance.PushPopup(gameObject,CloseSelectCompanion);
    }

    void MakeBPShortagePopup(){
        GameObject popup = NGUITools.AddChild(transform.root.gameObject,ObjectLoader.Load("Prefabs/UI/APBPShortagePopup", false) as GameObject);
        popup.GetComponent<UIPanel>().depth = 50;
        popup.GetComponent<APBPShortagePopup>().Init(APBPShortagePopup.ShortageType.BP);
    }

    public void OnSelectFriend(GameObject friendRow){
        selectCompanion.SetActive(false);
        selectDeck.gameObject.SetActive(true);
        selectDeck.selectedCompanion = friendRow.GetComponent<FriendListItem>();
        selectDeck.InitDecks();
        BackButtonManager.Instance.PushPopup(gameObject,CloseSelectDeck);
    }

    public void OnSelectDeck(GameObject button){
        int deckidx = selectDeck.GetComponentInChildren<PageSelect>().select;
        // Slot 0 of the chosen party must hold a character. An empty templateId there stops the
        // attack with an alert.
        if(string.IsNullOrEmpty(AccountManager.Instance.Account.party.GetParty(deckidx)[0].templateId)){
            new Dialog.DialogTools("Warning", "SelectLeaderCharacter", Dialog.DialogType.Alert);
            return;
        }

        #region Attack inventory check
        // A full inventory blocks the attack: with 100 of 100 character slots used, the count is
        // not below the maximum.
        if(AccountManager.Instance.Account.CharacterInventory.Count >= AccountManager.Instance.Account.inventory.characterInventoryMaxCount){
            new Dialog.DialogTools(dialogTitle:"InventoryFull", dialogText: "CardInventoryFull", type: Dialog.DialogType.ExtendInventory, inventoryType: Inventory.InventoryType.Character);
            return;
        }
        #endregion
        // The button stays disabled while the requests run. Every failure path below enables it
        // again, and success leaves the scene.
        button.GetComponentInChildren<UIButton>().isEnabled = false;
        CServer.Instance.Deck.GetDeck(deckidx,delegate(CResponse r) {
            if(!r.isError){
                // The mission is started only after the deck request succeeds, and it sends the BP
                // cost set by the chosen power.
                CServer.Instance.Raidboss.StartRaidMission(selectedRaidboss.raidbossId,consumeBP,deckidx,rr => {
                    if(!rr.isError){
                        CStartRaidMission res = rr as CStartRaidMission;
                        GameData.Instance.Server_Data = res;
                        GameData.Instance.Select_Party = deckidx;
                        GameData.Instance.companionInfo = selectDeck.selectedCompanion;
                        GameData.Instance.companionInfo.nickname.text = selectDeck.selectedCompanion.nickname.text;
                        GameData.Instance.companionInfo.rank.GetComponent<UILabel>().text = selectDeck.selectedCompanion.rank.GetComponent<UILabel>().text;
                        GameData.Instance.companionInfo.playTime.GetComponent<UILabel>().text = selectDeck.selectedCompanion.playTime.GetComponent<UILabel>().text;
                        // The shared episode is marked as a raid with no episode id and Normal
                        // difficulty, so the game view does not treat it as a story mission.
                        selectedEpisode.storyModeState = Story.StoryModeState.None;
                        selectedEpisode.selectedGame = StoryLink.Struct.SelectedGame.Raidboss;
                        selectedEpisode.episodeId = null;
                        GameData.Instance.selectedEpisode = selectedEpisode;
                        GameData.Instance.selectedDifficulty = Story.Difficulty.Normal;
                        RaidData.Instance.selectedPower = selectedPower;
                        RaidData.Instance.raidboss = res.raidboss;
                        // The game view is requested first, then this scene's UI stack entry and
                        // scene are popped.
                        SceneManager.Instance.GoTo(SceneName.GAMEVIEW);
                        SceneManager.Instance.UIStack.Pop();
                        SceneManager.Instance.PopScene();
                    }else{
                        // Only BPNotEnough shows a popup. Other error codes just enable the button
                        // again.
                        foreach(CError error in rr.errors){
                            switch(error.code){
                                case "BPNotEnough":
                                MakeBPShortagePopup();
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

    /// <summary>
    /// Undoes this scene's stack entries: the UI stack, the last scissor, then the scene.
    /// </summary>
    void CloseEnd(){
        SceneManager.Instance.UIStack.Pop();
        Scissor.self.DestroyLastScissor();
        SceneManager.Instance.PopScene();
    }

    public void CloseSelectDeck(){
        BackButtonManager.Instance.PopPopup();
        // Each deck entry under the scroll view is hidden before the panel closes, and the
        // companion panel shows again.
        foreach(Transform deckTransform in selectDeck.scrollView.transform){
            deckTransform.gameObject.SetActive(false);
        }
        selectDeck.gameObject.SetActive(false);
        selectCompanion.SetActive(true);
    }

    public void CloseSelectCompanion(){
        BackButtonManager.Instance.PopPopup();
        selectCompanion.SetActive(false);
    }

    public void ThrowOutElement(string raidbossId){
        // Matches the element by boss id and slides it 920 units right from where it stands, using
        // its own TweenPosition.
        GameObject elementObj = raidbossList.Find(obj => obj.GetComponent<RaidbossElement>().raidboss.raidbossId == raidbossId);
        TweenPosition tweenPosition = elementObj.GetComponent<TweenPosition>();

        tweenPosition.from = elementObj.transform.localPosition;
        tweenPosition.to = elementObj.transform.localPosition + (Vector3.right * 920f);
        tweenPosition.enabled = true;
    }

    public void RemoveElement(GameObject removedObject){
        // The object leaves the list before it is destroyed, so later id lookups do not reach it.
        // The grid then lays itself out again.
        raidbossList.Remove(removedObject);
        GameObject.Destroy(removedObject);
        grid.repositionNow = true;
    }

    public void OpenRaidShopWebView(){
        // The quoted separators stay literal whatever the culture. The value is local time
        // followed by its UTC offset.
        KeyValuePair<string,string>[] parameters = {new KeyValuePair<string, string>("timestamp", System.DateTime.Now.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'sszzz"))};
        WebViewManager.instance.StartWebView(CServer.Instance.ServerURL + WebViewURL.RAIDSHOP, CloseRaidShopDelegate, parameters, true, true);
    }

    public void OpenRaidInfoWebView(){
        Debug.Log("OpenRaidInfoWebView()");
        KeyValuePair<string,string> parameters = new KeyValuePair<string, string>("bulletinId", Configuration.Instance.CommonConfig.raidbossPageBulletinId);
        WebViewManager.instance.StartWebView(Configuration.Instance.GetBulletinUrl(), null, new KeyValuePair<string, string>[] {parameters},true,false);
    }

    /// <summary>
    /// When the shop view closes, the raid point is fetched first and the gift box after it. Their
    /// results are not used here.
    /// </summary>
    void CloseRaidShopDelegate(){
        CServer.Instance.User.GetRaidPoint(r => {
            CServer.Instance.GiftBox.GetGiftBox(r2 => {

            });
        });
    }

    public override void Close(){
        base.Close();
    }
}
