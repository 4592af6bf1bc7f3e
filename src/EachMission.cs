/*
 * Shows one difficulty tier of an episode. Init looks up the mission row by id, works out the
 * cleared and locked flags from the episode's clear state, and writes the level and AP labels. The
 * Clear and Lock setters also switch their marker objects on or off, so assigning them is what
 * updates the view.
 */
using Shield;
using Shield.Story;
using Shield.StoryLink.Struct;
using UnityEngine;

public class EachMission : MonoBehaviour {
	/// <summary>
	/// 消費APを表示するラベル
	/// </summary>
	[SerializeField] UILabel consumeAPLabel;

	/// <summary>
	/// 報酬アイテムを表示するアイコン
	/// </summary>
	[SerializeField] UISprite rewardIcon;

	/// <summary>
	/// クリア済みであるという表示
	/// </summary>
	[SerializeField] GameObject clearTag;

	/// <summary>
	/// ミッションの難易度
	/// </summary>
	public Difficulty difficulty { get; private set; }

	/// <summary>
	/// エピソードデータ
	/// </summary>
	public Episode episode { get; private set; }

	/// <summary>
	/// ミッションのレベル
	/// </summary>
	[SerializeField] UILabel level;

	/// <summary>
	/// ミッションのロック中表示
	/// </summary>
	[SerializeField] GameObject locked;
	/// <summary>
	/// Backing value for Lock; the Lock setter keeps this value and the locked marker's active
	/// state in step.
	/// </summary>
	bool _isLocked = false;

	public MissionData missionData { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(string missionId, Difficulty difficulty, Episode episode) {
		this.difficulty = difficulty;
		this.episode = episode;

		// A null row is allowed: the clear and lock markers below are still set, but the level and
		// AP labels keep whatever text they already had.
		missionData = TableManager.Instance.GetDataByKey<MissionData>(missionId);

		this.Clear = IsCleared(difficulty, episode.clearState);
		this.Lock = IsLocked(difficulty, episode.clearState);

		if (missionData != null) {
			// A locked tier keeps its existing level text, so only unlocked tiers show "Lv "
			// followed by the stage level.
			if (!this.Lock) {
				level.text = "Lv " + missionData.Stage_level;
			}
			this.consumeAP = missionData.ConsumeAP;
		}
	}

	int consumeAP {
		set {
			// Values under 10 are padded to two digits, so 5 becomes "05"; 10 and above print
			// unchanged, so 12 stays "12".
			if (value < 10) {
				// leading zero.
				// http://msdn.microsoft.com/en-us/library/dwhawy9k.aspx
				consumeAPLabel.text = string.Format("{0:00}", value);
			}
			else {
				consumeAPLabel.text = value.ToString();
			}
		}
	}

	bool Clear {
		set {
			clearTag.gameObject.SetActive(value);
		}
	}

	bool Lock {
		get {
			return this._isLocked;
		}
		set {
			this._isLocked = value;
			locked.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// A tier counts as cleared when the episode's clear level is at or above it. A Normal clear
	/// marks only Normal, Hard marks Normal and Hard, Ultimate marks all three, and None marks
	/// nothing.
	/// </summary>
	static bool IsCleared(Difficulty difficulty, EpisodeClearedLevel clearState) {
		bool cleared = false;
		switch (clearState) {
		case EpisodeClearedLevel.None:
			break;

		case EpisodeClearedLevel.Normal:
			if (difficulty == Difficulty.Normal) {
				cleared = true;
			}
			break;

		case EpisodeClearedLevel.Hard:
			if (difficulty == Difficulty.Normal || difficulty == Difficulty.Hard) {
				cleared = true;
			}
			break;

		case EpisodeClearedLevel.Ultimate:
			cleared = true;
			break;
		}
		return cleared;
	}

	/// <summary>
	/// Each tier unlocks one step above the last cleared level. None opens only Normal, Normal
	/// opens Normal and Hard, and Hard or Ultimate open all three; any clear state not listed
	/// leaves the tier locked.
	/// </summary>
	static bool IsLocked(Difficulty difficulty, EpisodeClearedLevel clearState) {
		bool locked = true;
		switch (clearState) {
		case EpisodeClearedLevel.None:
			if (difficulty == Difficulty.Normal) {
				locked = false;
			}
			break;

		case EpisodeClearedLevel.Normal:
			if (difficulty == Difficulty.Normal || difficulty == Difficulty.Hard) {
				locked = false;
			}
			break;

		case EpisodeClearedLevel.Hard:
		case EpisodeClearedLevel.Ultimate:
			locked = false;
			break;
		}
		return locked;
	}
}
