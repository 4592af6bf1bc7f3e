/*
 * Builds and drives one chapter's collapsible episode list. Init sets the header, hooks the scroll
 * view's stop callback and calls MakeEpisode, which creates one row per unlocked episode and
 * anchors each row below the previous row's mission panel. Opening a chapter or selecting an
 * episode tweens scales, closes any other open episode and moves the scroll view. After each such
 * move, clipOffset.y is set to -310 minus the scroll position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shield.StoryLink.Struct;
using UnityEngine;
using UniRx;

public class ItemChapter : MonoBehaviour
{
	#region constant
	const float EPISODE_HEIGHT = 120f;
	const float MISSION_HEIGHT = 200f;
	#endregion
	#region exported
	[SerializeField]
	GameObject episodeParent;
	[SerializeField]
	UIScrollView scrollViewEpisode;
	[SerializeField]
	GameObject episodeTemplate;
	[SerializeField]
	GameObject weeklyEpisodeTemplate;
	[SerializeField]
	UILabel partNumberLabel;
	[SerializeField]
	UILabel chapterNumberLabel;
	[SerializeField]
	UILabel chapterTitleLabel;
	[SerializeField]
	GameObject[] HeaderObject;
	#endregion

	private int partIndexNumber;
	public List<GameObject> episodeObjectList = new List<GameObject>();
	
	public Chapter chapter { get; private set; }

	public void Init(int partIndex, Chapter chapter, QuestState questState, int chapterListCount) {
		this.chapter = chapter;

		// The quest state's enum value indexes HeaderObject, so the array order must follow the
		// enum order.
		int HeaderIndex = (int)questState;
		this.HeaderObject[HeaderIndex].SetActive(true);

		this.partIndexNumber = partIndex;
		if(questState == QuestState.main) {
			this.partNumberLabel.text = partIndex.ToString();
			this.chapterNumberLabel.text = chapter.chapterIndex.ToString();
		}else{
			// Non-main headers use two-line mode when the caller's chapter list has more than one
			// chapter, otherwise one-line.
			this.HeaderObject[HeaderIndex].GetComponent<Shield.StoryLink.Struct.SetChapterHeader>().SetHeader(chapter,chapterListCount>1?ChapterHeaderMode.two:ChapterHeaderMode.one);
		}
		this.chapterTitleLabel.text = chapter.title.ToString();
		
		// Re-clamps the scroll position every time a drag comes to rest; see
		// RepositionScrollViewEpisode.
		scrollViewEpisode.onStoppedMoving = RepositionScrollViewEpisode;
		
		MakeEpisode(chapter);
	}

	public UILabel GetTiTleLabel{
		get {return chapterTitleLabel;}
	}

	public void MakeEpisode(Chapter chapter) {
		
		//エピソードのオブジェクトの生成
		Vector3 episodePosition = Vector3.zero;
		var count = 0;

		this.episodeObjectList.Clear();
		// The unlocked list is walked in reverse, so its last entry becomes row 0 at the top and
		// its first entry ends up last in episodeObjectList.
		foreach (var episode in chapter.GetUnlockedEpisodeList().Reverse()) {
            // The template is chosen from the grandparent part's quest state, while the questState
            // assigned below comes from this chapter's parent.
            var episodeObject = Instantiate((episode.parent.parent.questState == QuestState.main ? this.episodeTemplate : this.weeklyEpisodeTemplate)) as GameObject;
			episodeObject.SetActive(true);
			episodeObject.transform.parent = scrollViewEpisode.transform;
			episodeObject.transform.localPosition = episodePosition;
			episodeObject.transform.localScale = Vector3.one;
			episode.questState = chapter.parent.questState;
			episodeObject.GetComponent<ItemEpisode>().Init(episode);
			episodeObjectList.Add(episodeObject);

            // The first row is unanchored and keeps its local position. Each later row anchors top
            // and bottom to the previous row's mission panel with offsets 3 and -120, so the rows
            // below follow when that panel expands.
            if (count == 0) {
				UIWidget widget = episodeObject.GetComponent<UIWidget>();
				widget.SetAnchor((GameObject)null, 0, 0, 0, 0);
				widget.ResetAndUpdateAnchors();
            } else {
				UIWidget widget = episodeObject.GetComponent<UIWidget>();
				widget.topAnchor.target = this.episodeObjectList[count-1].GetComponent<ItemEpisode>().itemMission.transform;
				widget.bottomAnchor.target = this.episodeObjectList[count-1].GetComponent<ItemEpisode>().itemMission.transform;
				widget.topAnchor.absolute = 3;
				widget.bottomAnchor.absolute = -(int)EPISODE_HEIGHT;
				widget.ResetAnchors();
            }

			// Initial placement steps down 120 per row: row 0 at y 0, row 2 at y -240.
			episodePosition.y -= EPISODE_HEIGHT;
			count++;
		}

		
	}

	/// <summary>
	/// Last() throws on an empty list, so call this only after MakeEpisode has created at least one
	/// row.
	/// </summary>
	public ItemMission GetMissionOfLastEpisode() {
		return this.episodeObjectList.Last().GetComponent<ItemEpisode>().itemMission;
	}

	public bool chapterOpened { get; private set; }
	
	/// <summary>
	/// Closing shrinks episodeParent to zero height over 0.1 s, closes the open episode if there is
	/// one, and snaps the scroll view back to the top. Opening only restores full scale.
	/// </summary>
	public void OpenAndCloseChapter() {
		if (this.chapterOpened) {
			this.chapterOpened = false;
			
			var episodeScale = TweenScale.Begin(this.episodeParent, 0.1f, new Vector3(1f, 0f, 1f));
			
			var openedEpisodeIndex = FindIndexOfOpendedEpisode();
			if (openedEpisodeIndex >= 0) {
				var openedEpisodeObject = episodeObjectList[openedEpisodeIndex];
				var episode = openedEpisodeObject.GetComponent<ItemEpisode>();
				episode.OpenAndCloseEpisode();
			}

			RepositionOfScrollViewEpisode();

		} else {
			this.chapterOpened = true;
			var episodeScale = TweenScale.Begin(this.episodeParent, 0.1f, Vector3.one);
		}
	}

	/// <summary>
	/// Resets the position to zero and the clipOffset to (-30, -310). This matches the -310 minus y
	/// rule used elsewhere, with y = 0.
	/// </summary>
	void RepositionOfScrollViewEpisode() {
		Vector3 v = Vector3.zero;
		this.scrollViewEpisode.transform.localPosition = v;

		// BoundsとResetPosition内で ClippingされたPanel.centre+bounds.centreでドラッグ範囲を設定している。
		// ドラッグ初回時のワープする挙動防止のためにclipOffsetを以下の値に設定しておく
		Vector2 o = new Vector2(-30, -310f); 
		this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset = o;
	}
	
	/// <summary>
	/// itemEpisode must be a row from episodeObjectList, because its index sets the scroll target.
	/// </summary>
	public void SelectEpisode(GameObject itemEpisode) {
		var selectedIndex = this.episodeObjectList.IndexOf(itemEpisode);

		int openedIndex = this.FindIndexOfOpendedEpisode();

		// 他に開かれているものがあれば閉じる
		if (selectedIndex != openedIndex && openedIndex > -1) {
			var openedEpisodeObject = episodeObjectList[openedIndex];
			var episode = openedEpisodeObject.GetComponent<ItemEpisode>();
			episode.OpenAndCloseEpisode();
		}
		
		// 自分をトグルする
		itemEpisode.GetComponent<ItemEpisode>().OpenAndCloseEpisode();

		// トグル後のopen状態を取得し直す
		openedIndex = this.FindIndexOfOpendedEpisode();

		MoveEpisodeToTop(selectedIndex, openedIndex);
	}

	void MoveEpisodeToTop(int selectedIndex, int openedIndex) {
		// With an episode open, the selected row is scrolled to the top: index 2 gives y = 240 and
		// clipOffset.y = -550. With none open, y is 0 and clipOffset.y is -310.
		float episodeTop = openedIndex >= 0 ?
			0f + EPISODE_HEIGHT * selectedIndex : 
			0f;

		var v = this.scrollViewEpisode.transform.localPosition;
		v.y = episodeTop;
		this.scrollViewEpisode.transform.localPosition = v;

		// グリッドに表示されて判定になるエリアに補正をかける;
		var clipOffset = this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset;
		clipOffset.y = -310f - episodeTop; 
		this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset = clipOffset;
	}

	int FindIndexOfOpendedEpisode() {
		// Returns -1 when no row is open.
		return this.episodeObjectList.FindIndex(it => it.GetComponent<ItemEpisode>().episodeOpened == true);
	}
	
	public int GetSelectedPartNumber() {
		return partIndexNumber;
    }
	
	/// <summary>
	/// Clamps the scroll position to the range 0 to 120*(count-1), extended by 200 while a mission
	/// panel is open. For example, 4 rows with one open allow up to 560. Whenever the position is
	/// clamped, clipOffset.y is corrected with the same -310 rule.
	/// </summary>
	void RepositionScrollViewEpisode() {		
		if (this.episodeObjectList.Count > 0) {
			// 現在位置を取得する
			float miniumPostion = 0f;
			float maxPosition = EPISODE_HEIGHT * (this.episodeObjectList.Count-1);

			// ミッションが開いていたら下限を伸ばす
			if (FindIndexOfOpendedEpisode() >= 0) {
				maxPosition += MISSION_HEIGHT;
			}
			
			var localPosition = this.scrollViewEpisode.transform.localPosition;
			float topAxis = localPosition.y;//UIPanelが1つしかないのでlocalPositionはtopでもある
			
			//ドラッグ外への移動防止
			if (topAxis > maxPosition) {
				localPosition.y = maxPosition;
				this.scrollViewEpisode.transform.localPosition = localPosition;

				// scrollViewEpisode.transform.localPositionが直接入力されたのでDragScrollViewのsetDragAmountの表示を修正する必要がある
				var clipOffset = this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset;
				clipOffset.y = -310f - maxPosition; 
				this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset = clipOffset;

			} 
			
			else if (topAxis < miniumPostion) {
				localPosition.y = miniumPostion;
				this.scrollViewEpisode.transform.localPosition = localPosition;
				
				var clipOffset = this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset;
				clipOffset.y = -310f - miniumPostion; 
				this.scrollViewEpisode.GetComponent<UIPanel>().clipOffset = clipOffset;
			}
		}
	}

}
