/*
 * Fills one row of the gift list, either for a gift not yet received (SetData) or for one already
 * received (Init). Both paths name the row's GameObject after the gift id, show the message, build
 * the display name through SetGiftName and pass the gift to the frame maker. The time label gets a
 * key string of @...; tokens rather than final text: a pending gift shows the time left behind an
 * @AFTER marker, and a received gift shows the time since receipt. Only SetData wires the receive
 * button, which hands this row's GameObject back to GiftList.
 */
using UnityEngine;
using System;
using System.Text;
using Shield.GiftBox;

/// <summary>
/// ギフト一個分ののデータ
/// </summary>
public class GiftElement : MonoBehaviour {
	private const string SPACING = " ";
	[SerializeField]
	UILabel name;
	[SerializeField]
	UILabel message;
	[SerializeField]
	RecursiveLocalize timeLabel;
	[SerializeField]
	ItemFrameMaker frameMaker;
	[SerializeField]
	GiftList giftList;
	public GameObject receiveButton;

	/// <summary>
	/// ギフト情報
	/// </summary>
	public Gift gift {
		get;
		private set;
	}

	/// <summary>
	/// 受取済みギフト情報
	/// </summary>
	public ReceivedGift receivedGift {
		get;
		private set;
	}

	/// <summary>
	/// 受取前ギフト表示の場合
	/// </summary>
	/// <param name="giftList"></param>
	/// <param name="gift"></param>
	public void SetData(GiftList giftList, Gift gift) {
		this.giftList = giftList;
		this.gift = gift;

		gameObject.name = gift.giftId;

		// メッセージ
		this.message.text = gift.message;

		// ギフト名
		SetGiftName(gift);
		// 期限
		SetLeftTime(gift.expirationDate);
		// アイテムの枠を作る
		frameMaker.SetFrame(gift);

		// 受け取りボタンのコールバック登録
		receiveButton.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() => {
			// The lambda captures the giftList parameter. Each call to SetData appends another
			// delegate to onClick and leaves any earlier ones in place.
			giftList.ReceiveGift(gameObject);
		}));
	}

	/// <summary>
	/// 受取済みの場合
	/// </summary>
	/// <param name="receivedGift"></param>
	public void Init(ReceivedGift receivedGift) {
		this.receivedGift = receivedGift;

		gameObject.name = receivedGift.giftId;

		// メッセージ
		this.message.text = receivedGift.message;

		// ギフト名
		SetGiftName(receivedGift);
		// 受け取り日付
		SetReceivedTime(receivedGift.receivedDate);
		// アイテムの枠を作る
		frameMaker.SetFrame(receivedGift);
	}

	/// <summary>
	/// 表示期限設定
	/// </summary>
	/// <param name="expirationDate"></param>
	private void SetLeftTime(DateTime expirationDate) {
		StringBuilder builder = new StringBuilder();
		// 受け取り期限までの日時を計算する
		TimeSpan timeGap = expirationDate - DateTime.Now;

		// The gap is measured against local DateTime.Now, so an expiration date already in the
		// past gives a negative span, which BuildTimeString renders as 0@BEFOREMINUTE;.
		builder.Append("@AFTER; ");
		builder.Append(BuildTimeString(timeGap));

		// The built string goes to timeLabel.key, not to any label text, so the @...; tokens stay
		// unresolved here.
		timeLabel.key = builder.ToString();
	}

	/// <summary>
	/// 受け取り済み時刻設定
	/// </summary>
	/// <param name="receivedDate"></param>
	private void SetReceivedTime(DateTime receivedDate) {
		// 受け取りからの経過時間を計算する
		TimeSpan timeGap = DateTime.Now - receivedDate;

		// There is no @AFTER prefix here, so received rows show only the elapsed amount.
		timeLabel.key = BuildTimeString(timeGap);
	}

	/// <summary>
	/// 表示時間文字列を作成
	/// </summary>
	/// <param name="timeGap"></param>
	/// <returns></returns>
	private static string BuildTimeString(TimeSpan timeGap) {
		StringBuilder builder = new StringBuilder();

		// Only the largest one or two units appear. For example, 2 days 5 hours gives "2@DAY;
		// 5@BEFOREHOUR;", 2 days 0 hours gives "2@BEFOREDAY;", 3 hours 40 minutes gives
		// "3@BEFOREHOUR;", and 45 seconds or a negative span gives "0@BEFOREMINUTE;".
		if (timeGap.Days > 0) {
			if (timeGap.Hours > 0) {
				builder.Append(timeGap.Days.ToString() + "@DAY;");
				builder.Append(SPACING + timeGap.Hours.ToString() + "@BEFOREHOUR;");
			} else {
				builder.Append(timeGap.Days.ToString() + "@BEFOREDAY;");
			}
		} else {
			if (timeGap.Hours > 0) {
				builder.Append(timeGap.Hours.ToString() + "@BEFOREHOUR;");
			} else {
				if (timeGap.Minutes > 0) {
					builder.Append(timeGap.Minutes.ToString() + "@BEFOREMINUTE;");
				} else {
					builder.Append("0@BEFOREMINUTE;");
				}
			}
		}

		return builder.ToString();
	}

	public String GetGiftName() {
		// This returns whatever SetGiftName last wrote, including any " x amount" suffix.
		return this.name.GetComponent<UILabel>().text;
	}

    public void SetGiftName(BaseGift gift) {

        // Character, accessory and item names come from their table rows, indexed by the current
        // language code. Potions use a fixed localization key for each size. A type or potion size
        // not matched here leaves name.text as it was before the call.
        switch (gift.Type) {
			case GiftType.character:
				CharacterData cData = TableManager.Instance.GetDataByKey<CharacterData>(gift.templateId);
				name.text = cData.displayName[Locale.GetCurrentLanguageCodeint()];
				break;
			case GiftType.accessory:
				AccessoryData aData = TableManager.Instance.GetDataByKey<AccessoryData>(gift.templateId);
				name.text = aData.displayName[Locale.GetCurrentLanguageCodeint()];
				break;
			case GiftType.item:
				MaterialItemData mData = TableManager.Instance.GetDataByKey<MaterialItemData>(gift.templateId);
				name.text = mData.displayName[Locale.GetCurrentLanguageCodeint()];
				break;
			case GiftType.APPotion:
				switch (gift.PotionSize) {
					case Shield.EnumSet.PotionType.LargePotion:
						name.text = Localization.Get("APPotionLarge");
						break;
					case Shield.EnumSet.PotionType.MidPotion:
						name.text = Localization.Get("APPotionMid");
						break;
					case Shield.EnumSet.PotionType.SmallPotion:
						name.text = Localization.Get("APPotionSmall");
						break;
				}
				break;
			case GiftType.BPPotion:
				switch (gift.PotionSize) {
					case Shield.EnumSet.PotionType.LargePotion:
						name.text = Localization.Get("BPPotionLarge");
						break;
					case Shield.EnumSet.PotionType.MidPotion:
						name.text = Localization.Get("BPPotionMid");
						break;
					case Shield.EnumSet.PotionType.SmallPotion:
						name.text = Localization.Get("BPPotionSmall");
						break;
				}
				break;
			case GiftType.gachaPoint:
			case GiftType.gold:
			case GiftType.freeStone:
			case GiftType.cashStone:
				// The key is the enum name in upper case; for example, GiftType.gold looks up
				// "GOLD".
				name.text = Localization.Get(gift.Type.ToString().ToUpper());
				break;
			case GiftType.raidPoint:
				name.text = Localization.Get(gift.Type.ToString().ToUpper());
				break;
		}

		// 個数
		if (gift.amount > 0) {
			// An amount of 5 turns "Name" into "Name x 5"; an amount of zero or less adds nothing.
			name.text += " x " + gift.amount.ToString();
		}
	}

}
