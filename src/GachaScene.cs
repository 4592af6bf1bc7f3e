/*
 * Runs the gacha screen, where the player spends stones or gacha points to summon characters.
 * OnEnable binds the account's point and stone values to reactive properties that keep the
 * counters and the affordable normal-gacha count current, and OnDisable disposes them. Init
 * downloads the three banner textures once per process, then runs base start-up and the GachaUI
 * set-up. Each public button handler checks inventory space, usually asks for confirmation, and
 * then calls a Go method. That method sends the server request and hands the returned characters
 * to GachaEffector, hiding the main UI until AfterGachaEffect restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniLinq;
using LitJson;
using UniRx;
using Shield.Dialog;
using Shield.Gacha;
using Shield;

public class GachaScene : BaseScene
{

	#region Premium gacha
	
	/// <summary>
	/// Stone cost of one premium pull; the eleven-pull check multiplies it by ten, so with 5 stones
	/// each it needs 50.
	/// </summary>
	private const int premiumNorthStonePrice = 5;
	private const int MAX_PREMIUM_COUNT = 10;
	private const int BONUS_PREMIUM_COUNT = 1;
	
	#endregion
	
	#region Normal gacha

	private const int normalGachaPointPrice = 200;
	private const int MAX_NORMAL_COUNT = 10;

	#endregion
	
	
	
	
	#region UI
	
	[SerializeField]
	private GameObject gachaUI;

	[SerializeField]
	private GameObject gachaEffect;

	[SerializeField]
	private GameObject characterDetail;
	
	[SerializeField]
	private UITexture premiumGachaBanner;
	[SerializeField]
	private UITexture normalGachaBanner;
	[SerializeField]
	private UITexture timeGachaBanner;
	/// <summary>
	/// Static, so downloaded banners survive scene reloads and Init fetches each one only while it
	/// is still null.
	/// </summary>
	static Texture premiumBannerImage = null;
	static Texture normalBannerImage = null;
	static Texture timeBannerImage = null;

	[SerializeField]
	private UILabel stoneCountLable;
	int havingStone;
	/// <summary>
	/// Setting this also rewrites the stone label, so the label must be assigned before any set.
	/// </summary>
	public int HavingStone {get{return havingStone;}set{havingStone = value; stoneCountLable.text = havingStone.ToString();}}

	[SerializeField]
	private UILabel gachaPointCountLable;
	int havingGachaPoint;
	public int HavingGachaPoint {get{return havingGachaPoint;}set{havingGachaPoint = value; gachaPointCountLable.text = havingGachaPoint.ToString();}}

	[SerializeField]
	private GameObject onePremiumGachaButton;
	[SerializeField]
	private GameObject elevenPremiumGachaButton;
	[SerializeField]
	private GameObject overSSR;
	[SerializeField]
	private GameObject normalGachaButton;
	[SerializeField]
	private UILabel[] normalLabels;
	[SerializeField]
	private GameObject lackGachaPoint;

	[SerializeField]
	private GameObject timeGachaButton;

	[SerializeField]
	private GameObject dialogInvenOver;

	#endregion
	
	#region Reactive properties
	ReactiveProperty<int> rxGachaPoint;
	ReactiveProperty<int> rxFreeStone;
	ReactiveProperty<int> rxCashStone;
	#endregion
	
	#region Gacha

	int premiumGachaCount;
	
	public static int normalGachaCountValue;
	int normalGachaCount;
	/// <summary>
	/// Number of normal pulls the player can afford, capped at 10; the setter also relabels both
	/// normal buttons and toggles the lack-of-points notice.
	/// </summary>
	public int NormalGachaCount
	{
		get{return normalGachaCount;}
		private set
		{
			// Clamps with a literal 10, which matches MAX_NORMAL_COUNT.
			if(value > 10)
			{
				normalGachaCount = 10;
			}
			else
			{
				normalGachaCount = value;
			}
			Debug.Log("normalGachaCount : " + normalGachaCount);
			
			// Zero means the player cannot afford even one pull, so both labels are blanked and
			// the shortage notice is shown; normalLabels needs at least two entries.
			if(normalGachaCount == 0)
			{
				normalLabels[0].text = string.Empty;
				normalLabels[1].text = string.Empty;
				lackGachaPoint.SetActive(true);
			}
			else if(normalGachaCount == 1)
			{
				normalLabels[0].text = "拳士召喚";
				normalLabels[1].text = "拳士召喚";
				lackGachaPoint.SetActive(false);
			}
			else
			{
				// For 3 affordable pulls, the count is prefixed to the label text, giving "3連"
				// before the line break.
				normalLabels[0].text = normalGachaCount + "連\n拳士召喚";
				normalLabels[1].text = normalGachaCount + "連\n拳士召喚";
				lackGachaPoint.SetActive(false);
			}
		}
	}

	public void UpdateAvailableCount(){
		// Integer division rounds down: 450 points / 200 gives 2 pulls, 150 gives 0, and 2150
		// gives 10.
		NormalGachaCount = HavingGachaPoint / normalGachaPointPrice;
	}

	bool _enableOverSSR;
	/// <summary>
	/// Keeps the backing flag and the overSSR object's active state in step; Awake turns it on.
	/// </summary>
	public bool enableOverSSR
	{
		set
		{
			if(value)
			{
				_enableOverSSR = true;
				overSSR.SetActive(true);
			}
			else
			{
				_enableOverSSR = false;
				overSSR.SetActive(false);
			}
		}
		get{return _enableOverSSR;}
	}

	#endregion

	void Awake(){
		enableOverSSR = true;
	}

	void OnEnable()
	{
		base.OnEnable ();
		// Subscriptions are made only when the matching label is wired, and OnDisable disposes
		// under the same null checks.
		if (gachaPointCountLable != null) {
			rxGachaPoint = AccountManager.Instance.Account.gachaPoint.ToReactiveProperty ();
			// UniRx's ReactiveProperty pushes its current value on Subscribe, so HavingGachaPoint
			// is already set when UpdateAvailableCount runs below.
			rxGachaPoint.Subscribe (gachaPoint => {
				HavingGachaPoint = gachaPoint;
			});
		}
		if (stoneCountLable != null) {
			rxFreeStone = AccountManager.Instance.Account.freeStone.ToReactiveProperty ();
			// Both subscriptions ignore the pushed value and re-read the combined total from
			// GetStone, so a change to either free or cash stone refreshes the same label.
			rxFreeStone.Subscribe ((_) => {
				HavingStone = AccountManager.Instance.Account.GetStone ();
			});
			rxCashStone = AccountManager.Instance.Account.cashStone.ToReactiveProperty ();
			rxCashStone.Subscribe ((_) => {
				HavingStone = AccountManager.Instance.Account.GetStone ();
			});
		}
		UpdateAvailableCount ();
	}

	void OnDisable(){
		if (gachaPointCountLable != null) {
			rxGachaPoint.Dispose ();
		}
		if (stoneCountLable != null) {
			rxFreeStone.Dispose ();
			rxCashStone.Dispose ();
		}
	}

	public override void Start () {
		StartCoroutine (Init());
	}

	/// <summary>
	/// Banner downloads run one after another, and base.Start and the GachaUI set-up wait until all
	/// three finish.
	/// </summary>
	System.Collections.IEnumerator Init(){
		if(premiumBannerImage == null){
			WWW premiumWWW = new WWW(Configuration.Instance.GetUrl(Configuration.Instance.CommonConfig.rareGachaBannerPath));
			yield return premiumWWW;
			premiumBannerImage = premiumWWW.texture;
		}
		
		if(normalBannerImage == null){
			WWW normalWWW = new WWW (Configuration.Instance.GetUrl (Configuration.Instance.CommonConfig.normalGachaBannerPath));
			yield return normalWWW;
			normalBannerImage = normalWWW.texture;
		}
		
		if(timeBannerImage == null){
			WWW timeWWW = new WWW (Configuration.Instance.GetUrl (Configuration.Instance.CommonConfig.timeGachaBannerPath));
			yield return timeWWW;
			timeBannerImage = timeWWW.texture;
		}
		
		premiumGachaBanner.mainTexture = premiumBannerImage;
		normalGachaBanner.mainTexture = normalBannerImage;
		timeGachaBanner.mainTexture = timeBannerImage;
		
		base.Start ();
		gachaUI.GetComponent<Shield.Gacha.GachaUI>().CreateDelayedSpeechObject();
		gachaUI.GetComponent<Shield.Gacha.GachaUI>().InitGachaInfo(SceneManager.Instance.gachaInitialMode);
		// The tutorial check runs while the per-nickname pref is below 0xFF; a missing key reads
		// as 0, so it runs.
		if (PlayerPrefs.GetInt (AccountManager.Instance.Account.nickname + "_SelectionTutorial",0) < 0xFF) {
			SelectionTutorialManager.Instance.CheckFlagState (gameObject);
		}
	}

	public void OnePremiumGacha(){
		SoundManager.Instance.OKSoundPlay ();
		// Requires room for one more character; on overflow an inventory-extension dialog opens
		// instead of the confirmation.
		if(AccountManager.Instance.Account.CharacterInventory.Count + 1 > AccountManager.Instance.Account.inventory.characterInventoryMaxCount)
		{
			new Shield.Dialog.DialogTools("InventoryFull", "CardInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Character);
			return;
		}else{
			// GoOnePremiumGacha runs only if the player confirms this dialog.
			new Shield.Dialog.DialogTools ("RareGachaCheck", "UseStoneForRareGacha", Shield.Dialog.DialogType.SymbolConfirm, GoOnePremiumGacha);
		}
	}

	public void ElevenPremiumGacha(){
		SoundManager.Instance.OKSoundPlay ();
		if(AccountManager.Instance.Account.CharacterInventory.Count + 1 > AccountManager.Instance.Account.inventory.characterInventoryMaxCount)
		{
			new Shield.Dialog.DialogTools("InventoryFull", "CardInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Character);
			return;
		}else{
			new Shield.Dialog.DialogTools ("ElevenRareGachaCheck", "UseStoneForElevenRareGacha", Shield.Dialog.DialogType.SymbolConfirm, GoElevenPremiumGacha);
		}
	}

	public void TimeGacha(){
		SoundManager.Instance.OKSoundPlay ();
		// The collider is turned off while the handler runs and turned back on at its end, in the
		// same call.
		timeGachaButton.GetComponent<BoxCollider> ().enabled = false;
		if(AccountManager.Instance.Account.CharacterInventory.Count + 1 > AccountManager.Instance.Account.inventory.characterInventoryMaxCount)
		{
			new Shield.Dialog.DialogTools("InventoryFull", "CardInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Character);
		}else{
			GoTimeGacha ();
		}
		timeGachaButton.GetComponent<BoxCollider> ().enabled = true;
	}
	
	void GoToShop()
	{
		SoundManager.Instance.OKSoundPlay();
		SceneManager.Instance.GoTo(SceneName.SHOP);
	}
	
	/// <summary>
	/// Refuses to start while an effect is still playing, then checks the stone price before
	/// sending the request.
	/// </summary>
	void GoOnePremiumGacha(){
		if(gachaEffect.GetComponent<GachaEffector>().isProgressing)
		{
			new Shield.Dialog.DialogTools(string.Empty, "AlreadyProgressing", Shield.Dialog.DialogType.Alert);
		}
		else if(premiumNorthStonePrice > HavingStone)
		{
			// Offers the stone purchase popup through PurchaseNorthStone when the player has too
			// few stones.
			new Shield.Dialog.DialogTools (string.Empty, "StoneNotEnoughGoToShop", Shield.Dialog.DialogType.Confirm, PurchaseNorthStone);
		}
		else
		{
			CServer.Instance.Gacha.PremiumGacha(r => {
				// On an error nothing changes and the main UI stays visible.
				if(!r.isError){
					// Recomputes affordable normal pulls from the current HavingGachaPoint.
					UpdateAvailableCount ();
					gachaUI.SetActive(false);
					gachaEffect.SetActive(true);
					var characters = new List<CharacterInventoryItem>();
					var jsonCharacters = r.json.FirstArrayData("result")["inventory"];
					// The inventory entry may be missing, in which case an empty list goes to the
					// effector.
					if(jsonCharacters.GetJsonType() != JsonType.None){
						characters.AddRange(JsonMapper.ToObject<CharacterInventoryItem[]>(jsonCharacters.ToJson()).ToList());
					}
					gachaEffect.GetComponent<GachaEffector>().MakeEffector(GachaMode.Premium, characters, false, AfterGachaEffect);
				}
	        });
		}
	}

	/// <summary>
	/// Same flow as GoOnePremiumGacha but calls the eleven-pull endpoint, with the stone check at
	/// ten times the single price.
	/// </summary>
	void GoElevenPremiumGacha(){
		if(gachaEffect.GetComponent<GachaEffector>().isProgressing)
		{
			new Shield.Dialog.DialogTools(string.Empty, "AlreadyProgressing", Shield.Dialog.DialogType.Alert);
		}
		else if((premiumNorthStonePrice*10) > HavingStone)
		{
			new Shield.Dialog.DialogTools (string.Empty, "StoneNotEnoughGoToShop", Shield.Dialog.DialogType.Confirm, PurchaseNorthStone);
		}
		else
		{
			CServer.Instance.Gacha.ElevenPremiumGacha(r => {
				if(!r.isError){
					UpdateAvailableCount ();
					gachaUI.SetActive(false);
					gachaEffect.SetActive(true);
					var characters = new List<CharacterInventoryItem>();
					var jsonCharacters = r.json.FirstArrayData("result")["inventory"];
					if(jsonCharacters.GetJsonType() != JsonType.None){
						characters.AddRange(JsonMapper.ToObject<CharacterInventoryItem[]>(jsonCharacters.ToJson()).ToList());
					}
					gachaEffect.GetComponent<GachaEffector>().MakeEffector(GachaMode.Premium, characters, false, AfterGachaEffect);
				}
	        });
		}
	}

	public void NormalGacha(){
		SoundManager.Instance.OKSoundPlay ();
		normalGachaButton.GetComponent<BoxCollider>().enabled = false;
		// Checks space for every affordable pull: with 95 of 100 slots used and 10 affordable, 95
		// + 10 > 100 opens the full-inventory dialog.
		if(AccountManager.Instance.Account.CharacterInventory.Count + NormalGachaCount > AccountManager.Instance.Account.inventory.characterInventoryMaxCount)
		{
			new Shield.Dialog.DialogTools("InventoryFull", "CardInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Character);
		}else{
			// The affordable count is stored in the static field before the confirmation dialog
			// opens.
			normalGachaCountValue = NormalGachaCount;
			new Shield.Dialog.DialogTools("NormalGachaCheck", "UseGachaPointForNormalGacha", Shield.Dialog.DialogType.SymbolConfirm, GoNormalGacha);
		}
		normalGachaButton.GetComponent<BoxCollider>().enabled = true;
	}

	void GoTimeGacha(){
		if(gachaEffect.GetComponent<GachaEffector>().isProgressing)
		{
			new Shield.Dialog.DialogTools(string.Empty, "AlreadyProgressing", Shield.Dialog.DialogType.Alert);
		}
		else
		{
			// Does not check stones or points; the time gacha request goes straight to the server.
			CServer.Instance.Gacha.TimeGacha(r => {
				if(!r.isError){
					gachaUI.SetActive(false);
					gachaEffect.SetActive(true);
					// The server returns a single character object, which is wrapped in a one-item
					// list to match MakeEffector's input.
					var jsonCharacter = r.json.FirstArrayData("result")["character"];
					var character = JsonMapper.ToObject<CharacterInventoryItem>(jsonCharacter.ToJson());
					var characters = new List<CharacterInventoryItem>(){
						character,
					};
					// Unlike the other pulls, this result does not call UpdateAvailableCount.
					gachaEffect.GetComponent<GachaEffector>().MakeEffector(GachaMode.Credit, characters, false, AfterGachaEffect);
				}
			});
		}
	}

	void GoNormalGacha(){
		if(gachaEffect.GetComponent<GachaEffector>().isProgressing)
		{
			new Shield.Dialog.DialogTools(string.Empty, "AlreadyProgressing", Shield.Dialog.DialogType.Alert);
		}
		else
		{
			CServer.Instance.Gacha.NormalGacha(r => {
				if(!r.isError){
					UpdateAvailableCount();
					gachaUI.SetActive(false);
					gachaEffect.SetActive(true);
					// Reads the characters key and, unlike the premium pulls, converts it without
					// first checking its JSON type.
					var jsonCharacters = r.json.FirstArrayData("result")["characters"];
					var characters = JsonMapper.ToObject<CharacterInventoryItem[]>(jsonCharacters.ToJson()).ToList();
					gachaEffect.GetComponent<GachaEffector>().MakeEffector(GachaMode.Normal, characters, false, AfterGachaEffect);
				}
			});
		}
	}

	/// <summary>
	/// Passed to every MakeEffector call so the main UI comes back when the effect ends.
	/// </summary>
	void AfterGachaEffect(){
		gachaUI.SetActive (true);
		gachaEffect.SetActive (false);
	}


	public void PurchaseNorthStone(){
		ShopScene.OpenPurchaseStonePopup(gameObject);
	}
	
	public void ShowCharacterList()
	{
		Debug.Log ("ShowCharacterList() webview : " + Configuration.Instance.CommonConfig.gachaCharacterListUrl);
		WebViewManager.instance.StartWebView (Configuration.Instance.CommonConfig.gachaCharacterListUrl);
	}

	public void OpenWebView(GameObject illust)
	{
		Debug.LogError("WebView : " + illust.name);
	}
	
	/// <summary>
	/// Set while the character-list request is in flight so repeated Close calls send only one
	/// request.
	/// </summary>
	bool isClosing;
	public override void Close()
	{
		if (isClosing) {
			return;
		}
		isClosing = true;
		// base.Close runs only after the server returns the character list, and the flag is
		// cleared first so the scene can be closed again.
		CServer.Instance.Inventory.GetCharacterList ((r) => {
			isClosing = false;
			base.Close();
		});

	}
	
	public override void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// バックボタンが押されたとき(主にAndroid)
		}
	}
	

	
	public void CloseCharacterDetail()
	{
		// Hides the detail panel and pops it from the back-button stack, so it needs a matching
		// push.
		SoundManager.Instance.CancleSoundPlay();
		characterDetail.SetActive(false);
		BackButtonManager.Instance.PopPopup();
	}
}
