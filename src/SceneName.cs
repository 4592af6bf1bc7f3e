/*
 * Holds scene names as static readonly strings for lookups. Most names are built once, when
 * SceneName is first touched, by appending an underscore and Configuration.Instance.version
 * whenever Configuration.Instance.EnableAssetBundle is true; sub-screen, gacha effect and loading
 * names stay plain. For example, with bundles on and version 3, LOBBY is "Lobby_3", and with
 * bundles off it is "Lobby". Since these are field initializers, Configuration must be ready
 * before first use, and later changes to the flag or version never reach the stored names. Some
 * fields differ from their scene: ACHIEVEMENT holds "Panel" and SELLCHARACTER holds "Sell".
 */
using UnityEngine;

/// <summary>
/// 参照用シーン名格納クラス
/// </summary>
public static class SceneName
{
	#region 読み込み
	//ロードシーン
	static public readonly string BUNDLE = "BundleScene";
	//タイトルシーン
	static public readonly string TITLE = "Title";
	//タイトル読み込みシーン
	static public readonly string LOADTITLE = "LoadTitle";
	#endregion

	#region lobby
	//ロビー
	static public readonly string LOBBY = "Lobby" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	//ロビー
	static public readonly string TUTORIALLOBBY = "TutorialLobby" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
	#region ロード

	/// <summary>
	/// ロード
	/// </summary>
	static public readonly string LOADING = "Loading";
	#endregion
	#region ゲーム
	//ゲームビュー
	static public readonly string GAMEVIEW = "Gameview" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	//ゲームビュー
	static public readonly string TUTORIALGAMEVIEW = "TutorialGameview" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
 
	#region ストーリー
	//ストーリー
	static public readonly string STORYMODE = "Storymode" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
	
	#region 強化

	/// <summary>
	/// 強化画面
	/// </summary>
	static public readonly string ENHANCEMENT = "Enhancement" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// チュートリアルでの強化画面
	/// </summary>
	static public readonly string TUTORIALENHANCEMENT = "TutorialEnhancement" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
	#region 限界突破
	/// <summary>
	/// 限界突破
	/// </summary>
	static public readonly string LIMITBREAK = "LimitBreak" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// チュートリアルでの限界突破
	/// </summary>
	static public readonly string TUTORIALLIMITBREAK = "TutorialLimitBreak" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
	#region トランスミッション
	//トランスミッション
	static public readonly string TRANSMISSION = "Transmission" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
	#region ショップ
	//ショップ
	static public readonly string SHOP = "Shop" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion
	#region ガチャ
	//ガチャ
	static public readonly string GACHA = "Gacha" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// チュートリアルガチャ
	/// </summary>
	static public readonly string TUTORIALGACHA = "TutorialGacha" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	//ガチャ演出
	static public readonly string GACHANORMAL = "GachaNormal";
	//高レア演出
	static public readonly string GACHATIME = "GachaTime";
	#endregion
	#region ステータス
	//ステータス
	static public readonly string CHARACTERDETAIL = "CharacterDetail" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	//ステータス情報画面
	static public readonly string CHARACTERDETAILINFO = "CharacterDetailInfo";
	//ステータススキル画面
	static public readonly string CHARACTERDETAILSKILL = "CharacterDetailSkill";
	//ステータスアクセサリ画面
	static public readonly string CHARACTERDETAILACCESSORY = "CharacterDetailAccessory";
	#endregion
	#region インベントリ
	//インベントリ
	static public readonly string INVENTORY = "Inventory" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	//インベントリアクセサリ
	static public readonly string INVENTORYACCESSORY = "InventoryAccessory";
	//インベントリアイテム
	static public readonly string INVENTORYITEM = "InventoryItem";
	#endregion
	#region アクセサリとアイテム
	//インベントリ
	static public readonly string ACCESSORY = "Accessory" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	//インベントリアクセサリ
	static public readonly string ACCESSORYENHANCEMENT = "AccessoryEnhancement";
	//インベントリソウビ
	static public readonly string ACCESSORYCRAFT = "AccessoryCraft";
	/// <summary>
	/// Like the other accessory sub-screens, this name gets no version suffix, so it is the same
	/// with or without asset bundles; only ACCESSORY in this group carries the suffix, so code
	/// loading both kinds must not expect them to share it.
	/// </summary>
	static public readonly string ACCESSORYEQUIPMENT = "AccessoryEquipment";
	/// <summary>
	/// Also fixed; every name in this group except ACCESSORY resolves to exactly the string shown.
	/// </summary>
	static public readonly string ACCESSORYEXTRACT = "AccessoryExtract";
	#endregion

	#region GiFT
	/// <summary>
	/// ギフトボックス
	/// </summary>
	static public readonly string GIFTBOX = "GiftBox" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion GiFT

	#region レイドボス
	/// <summary>
	/// レイドボス
	/// </summary>
	static public readonly string RAIDBOSS = "Raidboss" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion

	#region とりあえず作ったやつ
	/// <summary>
	/// チーとシーン
	/// </summary>
	static public readonly string CHEATSCENE ="CheatScene" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion

	#region キャラクター売る

	/// <summary>
	/// キャラクター売る
	/// </summary>
	static public readonly string SELLCHARACTER = "Sell" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion

	#region ミッション

	/// <summary>
	/// ミッション選択共通シーン
	/// </summary>
	static public readonly string SELECTMISSION = "SelectMission" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// ミッション選択ノーマル側シーン
	/// </summary>
	static public readonly string SELECTMISSIONNORMAL = "SelectMissionNormal";
	/// <summary>
	/// ミッション選択イベント側シーン
	/// </summary>
	static public readonly string SELECTMISSIONEVENT = "SelectMissionEvent";

	#endregion

	#region フレンドリスト

	/// <summary>
	/// フレンドリスト本体
	/// </summary>
	static public readonly string FRIENDLIST = "FriendList" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// フレンドリスト中の依頼画面
	/// </summary>
	static public readonly string FRIENDLISTREQUEST = "FriendListRequest";
	/// <summary>
	/// フレンドリスト中で使うIDサーチのサブ画面
	/// </summary>
	static public readonly string FRIENDLISTSEARCH = "FriendListSearch";

	#endregion

	#region デッキ編集
	/// <summary>
	/// デッキ編集シーン
	/// </summary>
	static public readonly string DECKEDIT = "DeckEdit" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// デッキ編集チュートリアル
	/// </summary>
	static public readonly string TUTORIALDECKEDIT = "TutorialDeckEdit" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);

	#endregion

	#region 掲示板
	/// <summary>
	/// 掲示板シーン
	/// </summary>
	static public readonly string INFORMATION = "Information" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	#endregion 掲示板

	#region ヘルプ、チュートリアルなど

	/// <summary>
	/// パネルシーン
	/// </summary>
	static public readonly string ACHIEVEMENT = "Panel" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);
	/// <summary>
	/// チュートリアルパネルシーン
	/// </summary>
	static public readonly string TUTORIALACHIEVEMENT = "TutorialPanel" + (Configuration.Instance.EnableAssetBundle == false ? "" : "_" + Configuration.Instance.version);

	#endregion
}
