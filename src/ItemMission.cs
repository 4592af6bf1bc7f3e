/*
 * Passes one episode to the three difficulty widgets, each with its own mission id from
 * episode.missionIds. Every tier therefore works out its lock and clear state from the same
 * episode clear state.
 */
using Shield.Story;
using Shield.StoryLink;
using Shield.StoryLink.Struct;
using UnityEngine;

public class ItemMission : MonoBehaviour {
	
	#region exported
	[SerializeField]
	EachMission normal;
	[SerializeField]
	EachMission hard;
	[SerializeField]
	EachMission ultimate;
	#endregion

	public void Init(Episode episode) {
		this.normal.Init(episode.missionIds.normal, Difficulty.Normal, episode);
		this.hard.Init(episode.missionIds.hard, Difficulty.Hard, episode);
		this.ultimate.Init(episode.missionIds.ultimate, Difficulty.Ultimate, episode);
	}
	
}
