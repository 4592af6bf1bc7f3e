using UnityEngine;
using Shield.StoryLink;
using Shield.StoryLink.Struct;

public class StoryLinkTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // 클리어 결과 설정
        StoryLinkManager.Instance.SetEpisodeClearState("1010101", 1);

        var episode1 = StoryLinkManager.Instance.GetEpisodeById("1010101");
        // Both lookups return null if the id is not registered, so the logs below would throw.
        var episode2 = StoryLinkManager.Instance.GetEpisodeById("1010102");
        
        // 클리어된 결과 확인
        Debug.Log(episode1.episodeId + " clearState: " + episode1.clearState);
        // Episode2 is read before any clear state is set for it.
        Debug.Log(episode2.episodeId + " clearState: " + episode2.clearState);

        // "1010102" 가 잠겨있는지 확인
        Debug.Log(episode2.episodeId + " state: " + episode2.state);
        
        // 1스테이지의 두 번째 스테이지 개방
        Shield.StoryLink.StoryLinkManager.Instance.UnlockEpisodeByIndex(1, 1, 2);

        // "1010102" 가 잠겨있는지 확인
        Debug.Log(episode2.episodeId + " state: " + episode2.state);

        // 클리어 결과 설정
        Shield.StoryLink.StoryLinkManager.Instance.SetEpisodeClearState("1010102", 1);

        // 클리어된 결과 확인
        Debug.Log(episode2.episodeId + " clearState: " + episode2.clearState);

        var episode3 = StoryLinkManager.Instance.GetEpisodeById("1010103");

        // "1010103" 가 잠겨있는지 확인
        Debug.Log(episode3.episodeId + " clearState: " + episode3.clearState);
        Debug.Log(episode3.episodeId + " state: " + episode3.state);

        // This unlocks by id, whereas UnlockEpisodeByIndex unlocks by position.
        StoryLinkManager.Instance.UnlockEpisodeById("1010103");
        // "1010103" 가 잠겨있는지 확인
        Debug.Log(episode3.episodeId + " state: " + episode3.state);

        // Chapter 2 must be unlocked this way before it shows up in the unlocked chapter list
        // below.
        Shield.StoryLink.StoryLinkManager.Instance.UnlockEpisodeByIndex(1, 2, 1);
        var list = StoryLinkManager.Instance.GetUnlockedChapterByPartIndex(1);
        foreach (var chapter in list)
        {
            Debug.LogWarning("Unlocked Chapter: " + chapter.title);
            var episodeList = chapter.GetUnlockedEpisodeList();
            foreach (var episode in episodeList)
            {
                // LogError is used here only to make the episode names stand out in the console.
                Debug.LogError(episode.episodeName);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
}
