/*
 * Drives the shared top bar of shortcut buttons and the badge counters for unreceived gifts,
 * friend requests and new notices. OnEnable refreshes all three counters from account and server
 * data each time the bar becomes active. Each counter property stores its value, hides its badge
 * at zero and otherwise writes the text. TriggerButtons chooses which buttons are visible from
 * baseScene and the current scene name, then lays out the grid again. The button handlers navigate
 * through SceneManager, open the configuration popup or close the current scene.
 */
using UnityEngine;
using System;
using System.Linq;
using Shield.Dialog;

public class Quickbar : MonoBehaviour {

	public BaseScene baseScene;

	[SerializeField]
	private GameObject infoButton;
	[SerializeField]
	private GameObject giftBoxButton;
	[SerializeField]
	private GameObject settingButton;
	[SerializeField]
	private GameObject friendButton;
	[SerializeField]
	private GameObject backButton;
	[SerializeField]
	private GameObject purchaseStoneButton;
	[SerializeField]
	private UIGrid grid;

	/** クイックレベル */
	public QuickLevel quickLevel;

	[SerializeField]
	private UILabel giftUnreadCountLabel	; // プレゼント未受取数ラベル
	private int _giftUnreceivedCount;		// プレゼント未受取数
	[SerializeField]
	private PingPongText newFriendCountLabel;
	private int _newFriendCount;

	[SerializeField]
	private PingPongText newInformationCountLabel;	//新着お知らせ件数を表示するラベル
	private int _newInformationCount;			//新着お知らせの件数

	/** 開始処理 */
	void OnEnable() {
		// プレゼント未受取数ラベル表示更新
		this.UpdateUnreceivedGiftCount();
		this.UpdateNewInformationCount();
		this.UpdateNewFriendCount();
	}

	public void TriggerButtons() {
		// A null baseScene means no scene owns the bar, so the shortcut buttons show and the back
		// button hides.
		if (baseScene == null) {
			//情報ボタン
			infoButton.SetActive(true);
			//プレゼントボタン
			giftBoxButton.SetActive(true);
			//設定ボタン
			settingButton.SetActive(true);
			//フレンドボタン
			friendButton.SetActive(true);

			//もどるボタン非表示
			backButton.SetActive(false);
		} else {
			// In the editing and mission scenes listed here the shortcut buttons hide and
			// SceneManager's quick bar moves to local zero. The back button shows in every case
			// where baseScene is set.
			if (! string.IsNullOrEmpty( SceneManager.Instance.CurrentSceneName ) &&
				(SceneManager.Instance.CurrentSceneName == SceneName.DECKEDIT ||
				SceneManager.Instance.CurrentSceneName == SceneName.ENHANCEMENT ||
				SceneManager.Instance.CurrentSceneName == SceneName.LIMITBREAK ||
				SceneManager.Instance.CurrentSceneName == SceneName.SELECTMISSION ||
				SceneManager.Instance.CurrentSceneName == SceneName.TRANSMISSION ||
				SceneManager.Instance.CurrentSceneName == SceneName.TUTORIALDECKEDIT ||
				SceneManager.Instance.CurrentSceneName == SceneName.TUTORIALENHANCEMENT ||
				SceneManager.Instance.CurrentSceneName == SceneName.TUTORIALLIMITBREAK)) {
				//情報ボタン
				infoButton.SetActive(false);
				//プレゼントボタン
				giftBoxButton.SetActive(false);
				//設定ボタン
				settingButton.SetActive(false);
				//フレンドボタン
				friendButton.SetActive(false);

				SceneManager.Instance.QuickBar.transform.localPosition = Vector3.zero;
			} else {
				//情報ボタン
				infoButton.SetActive(true);
				//プレゼントボタン
				giftBoxButton.SetActive(true);
				//設定ボタン
				settingButton.SetActive(true);
				//フレンドボタン
				friendButton.SetActive(true);
			}
			//もどるボタン表示
			backButton.SetActive(true);
		}
		// Repositioning after the toggles lets the grid close the gaps left by hidden buttons.
		grid.Reposition();
	}

	public void ToTop(){
		// Deck edit asks for confirmation and closes only on OK. Other scenes close at once unless
		// the last scene is the lobby, in which case nothing happens.
		if (SceneManager.Instance.CurrentSceneName == SceneName.DECKEDIT) {
			new DialogTools().CreateDialogConfirm(
				"OrganizedCancel",
				"ReallyQuit",
				new DialogBase.SelectOK(CloseScene)
			);
		}else if (SceneManager.Instance.GetLastScene() != SceneName.LOBBY) {
			CloseScene();
		}
	}

	public void CloseScene() {
		if (baseScene == null) {
			// Without an assigned scene, the scene on top of the UI stack is closed, and it is
			// also kept as baseScene for later calls.
			baseScene = SceneManager.Instance.UIStack.Peek().GetComponent<BaseScene>();
		}
		baseScene.Close();
	}

	/** プレゼント未受取数 */
	public int UnreceivedGiftCount {
		get {
			return _giftUnreceivedCount;
		}
		set {
			this._giftUnreceivedCount = value;
			if (value == 0) {
				this.giftUnreadCountLabel.gameObject.SetActive( false );
			} else {
				this.giftUnreadCountLabel.gameObject.SetActive( true );
                //プレゼントBOXの所持上限は50なので50+(50以上)で表示します
                this.giftUnreadCountLabel.text = value <= 50 ? value.ToString() : "50+";
            }
		}
	}
	/** プレゼント未受取数ラベル表示更新 */
	public void UpdateUnreceivedGiftCount() {
		// The badge shows the number of entries in the gift box.
		this.UnreceivedGiftCount = AccountManager.Instance.Account.GiftBox.Count;
	}


	/** フレンドリクエスト数 */
	public int newFriendCount {
		get {
			return _newFriendCount;
		}
		set {
			this._newFriendCount = value;
			if (value == 0) {
				this.newFriendCountLabel.gameObject.SetActive( false );
			} else {
				this.newFriendCountLabel.gameObject.SetActive( true );
				this.newFriendCountLabel.SetDynamicString(value.ToString());
			}
		}
	}

	/** フレンド申請数ラベル表示更新 */
	public void UpdateNewFriendCount() {
		// A null request list returns early and leaves the badge at its previous value.
		if(AccountManager.Instance.Account.RequestFriendList == null) {
			return;
		}
		this.newFriendCount = AccountManager.Instance.Account.RequestFriendList.Count;
	}


	/** 新着お知らせの件数 */
	public int newInformationCount {
		get {
			return _newInformationCount;
		}
		set {
			this._newInformationCount = value;
			if (value == 0) {
				this.newInformationCountLabel.gameObject.SetActive( false );
			} else {
				this.newInformationCountLabel.gameObject.SetActive( true );
				// The same 50 cap as the gift badge applies, so 51 shows as "50+".
				this.newInformationCountLabel.SetDynamicString( value <= 50 ? value.ToString() : "50+" );
			}
		}
	}
	
	/** 新着件数表示更新 */
	public void UpdateNewInformationCount() {
		// The count is the notices created after the stored check time, plus 1 once the next gacha
		// time has passed, plus 1 if there are any friend requests. For example, 3 new notices, an
		// available gacha and 2 requests give 5.
		int count = 0;

		if ( CServer.Instance.Common.Information != null ) {
            string key     = "lastInformationCheckTime";
            DateTime defaultValue = DateTime.MinValue;
			// With no stored time the default is DateTime.MinValue, so every notice counts. The
			// stored string and the default both go through current-culture DateTime formatting
			// and parsing.
			DateTime lastInformationCheckTime = DateTime.Parse(PlayerPrefs.GetString(key, defaultValue.ToString()));
			// A notice created exactly at the stored time does not count.
			count = CServer.Instance.Common.Information.ToList().Count(it=>it.creationDate > lastInformationCheckTime);
		}
		if ( AccountManager.Instance.Account.expectedNextTimeGachaDate.Value < DateTime.Now )
		{
			count += 1;
		}
		
		// Friend requests add at most 1, however many there are.
		if( AccountManager.Instance.Account.RequestFriendList != null && AccountManager.Instance.Account.RequestFriendList.Count > 0 )
		{
			count += 1;
		}

		this.newInformationCount = count;
	}

	/** プレゼントボックスを開く */
	public void OpenGiftBox() {
		SceneManager.Instance.GoTo( SceneName.GIFTBOX );
	}

	/** お知らせを開く */
	public void OpenInformation() {
		SceneManager.Instance.GoTo( SceneName.INFORMATION );
	}

	public void OpenSettingMenu() {
		//ゲーム設定を表示する。
		UnityEngine.Object prefab     = ObjectLoader.Load("Prefabs/Configuration/ConfigurationPopup");
		// The popup is parented to the NGUI root and its local transform is reset so that it sits
		// at the root origin at unit scale. No reference to it is kept.
		GameObject instanceObj = Instantiate(prefab) as GameObject;
		Transform instance = instanceObj.transform;
		
		// サイズ確定
		instance.parent		= NGUITools.GetRoot(this.gameObject).transform;
		instance.localPosition	= Vector3.zero;
		instance.localRotation	= Quaternion.identity;
		instance.localScale		= Vector3.one;
	}

	public void OpenFriendList() {
		SceneManager.Instance.GoTo(SceneName.FRIENDLIST);
	}


	public void onPurchaseStoneButton() {
		// The purchase popup is opened against the bar's parent object.
		ShopScene.OpenPurchaseStonePopup(transform.parent.gameObject);
	}
}
