/*
 * Shows one episode row and handles taps on it. For main quests, Init shows the number, the clear
 * badge and the three-tier mission panel, and a tap scales that panel open or shut and refreshes
 * the chapter thumbnail. For other quest states, the row shows the normal mission's AP cost and a
 * tap starts that mission through SelectStory instead.
 */
using UnityEngine;
using Shield;
using Shield.StoryLink.Struct;

public class ItemEpisode : MonoBehaviour{
	#region exported
	[SerializeField]
	public ItemMission itemMission;
	[SerializeField]
	GameObject newMark;
	[SerializeField]
	GameObject clearMask;
	[SerializeField]
	GameObject clearBadge;
	[SerializeField]
	UILabel episodeNumber;
	[SerializeField]
	UILabel epiosdeConsumeValue;
	[SerializeField]
	UILabel episodeTitle;
	[SerializeField]
	SelectStory selectStory;
	/// <summary>
	/// Taken from the episode's grandparent part in Init; OpenAndCloseEpisode branches on it.
	/// </summary>
	private QuestState questState;
	[SerializeField]
	ChapterThumbnail chapterThumbnail;
	#endregion
	
	public Episode episode { get; private set; }

	public void Init(Episode episode) {
		questState = episode.parent.parent.questState;
		if(questState != QuestState.main){
			this.episode = episode;
			episodeTitle.text = episode.episodeName.ToString();
			// Points the row's drag handler at the parent scroll view, so Init must run after the
			// row is parented to it, as ItemChapter.MakeEpisode does.
			base.GetComponentInChildren<UIDragScrollView>().scrollView = base.transform.parent.GetComponent<UIScrollView>();
			this.epiosdeConsumeValue.text = TableManager.Instance.GetDataByKey<MissionData>(episode.missionIds.normal).ConsumeAP.ToString();
			SetClearState(episode.clearState);
			this.episodeOpened = false;
		}else{
			this.episode = episode;
			episodeNumber.text = episode.episodeIndex.ToString();
			episodeTitle.text = episode.episodeName.ToString();
			base.GetComponentInChildren<UIDragScrollView>().scrollView = base.transform.parent.GetComponent<UIScrollView>();
			SetClearState(episode.clearState);
			itemMission.Init(this.episode);
			this.episodeOpened = false;
		}
	}
	
	/// <summary>
	/// Starts from the cleared look, with the badge on and the mask and new mark off. None switches
	/// to the uncleared look, and each other level picks its badge sprite.
	/// </summary>
	void SetClearState(EpisodeClearedLevel clearState) {
		newMark.SetActive(false);
		clearMask.SetActive(false);
		clearBadge.SetActive(true);

		switch (clearState) {
		case EpisodeClearedLevel.None: //未クリア
			newMark.SetActive(true);
			clearMask.SetActive(true);
			clearBadge.SetActive(false);
			break;
		case EpisodeClearedLevel.Normal: //ノーマルクリア済み
			clearBadge.GetComponent<UISprite>().spriteName = "list_normal";
			break;
		case EpisodeClearedLevel.Hard: //ハードクリア済み
			clearBadge.GetComponent<UISprite>().spriteName = "list_hard";
			break;
		case EpisodeClearedLevel.Ultimate: //アルティメットクリア済み
			clearBadge.GetComponent<UISprite>().spriteName = "list_complete";
			break;
		}
	}
	
	/// <summary>
	/// Stays false for non-main rows, because their taps never change it; ItemChapter therefore
	/// never treats them as open.
	/// </summary>
	public bool episodeOpened { get; private set; }

	public void OpenAndCloseEpisode() {
		if(questState == QuestState.main){
			if(this.episodeOpened){
				this.episodeOpened = false;
				TweenScale.Begin(this.itemMission.gameObject, 0.1f, new Vector3(1f, 0f, 1f));
			}else{
				this.episodeOpened = true;
				TweenScale.Begin(this.itemMission.gameObject, 0.1f, Vector3.one);
				// The thumbnail is refreshed only when the panel opens, not when it closes.
				chapterThumbnail.Init(episode);
			}
		}else{
			// Non-main rows never expand. A tap goes straight to the normal difficulty, with the
			// AP cost read from the mission table.
			selectStory.SelectWeeklyMission(episode,Shield.Story.Difficulty.Normal,TableManager.Instance.GetDataByKey<MissionData>(episode.missionIds.normal).ConsumeAP);
		}

	}
}
