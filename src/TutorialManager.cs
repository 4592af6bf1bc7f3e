/*
 * Singleton that sends the player to the tutorial step matching the account's tutorialProgress,
 * or, when tutorialSkip is set, advances that progress on the server. CheckTutorialProgress is the
 * entry point: NONE asks the server for progress 1 and checks again, and BATTLE sets up a fixed
 * story episode. The lobby steps open the tutorial lobby, and BUNDLE opens the title loader. The
 * skip path first calls the server's tutorial gacha; GotoNextTutorial then saves progress + 1 and
 * recurses on the server's reply until the value reaches 7.
 */
using UnityEngine;
using LitJson;
using Shield.EnumSet;

public class TutorialManager : MonoBehaviour {
	
	private static TutorialManager instance;

	public bool tutorialSkip = false;

	void StartTutorialSkip() {
		CServer.Instance.Tutorial.TutorialGacha(returnTutorialGacha => {
			if(!returnTutorialGacha.isError) {
				GotoNextTutorial();
			}
		});
	}

	void GotoNextTutorial() {
		// Stops at 7 or above and goes to the lobby; for example, from 3 it saves 4, 5, 6 and 7 in
		// turn and then stops.
		if(AccountManager.Instance.Account.tutorialProgress >= 7) {
			Debug.Log ("Finish Tutorial Skip.");
			SceneManager.Instance.GoTo(SceneName.LOBBY);
			return;
		}
		CServer.Instance.Tutorial.SaveTutorialProgress(AccountManager.Instance.Account.tutorialProgress + 1, _saveProcess => {
			if(!_saveProcess.isError) {
				JsonData result = _saveProcess.json.FirstArrayData("result");
				// If the server returns an unchanged value, the recursion stops here rather than
				// repeating the same save; an error response also ends the chain.
				if(AccountManager.Instance.Account.tutorialProgress == (int)result["tutorialProgress"]) {
					Debug.LogError("Failed SkipTutorial();");
					return;
				}
				AccountManager.Instance.Account.tutorialProgress = (int)result["tutorialProgress"];
				GotoNextTutorial();
			}
		});
	}
	
	public void CheckTutorialProgress() {
		if(tutorialSkip) {
			Debug.Log ("Start Tutorial Skip.");
			StartTutorialSkip();
			return;
		}
		Debug.Log("CheckTutorialProgress : " + AccountManager.Instance.Account.tutorialProgress);
		switch((TutorialState)AccountManager.Instance.Account.tutorialProgress) {
			case TutorialState.NONE : 
				CServer.Instance.Tutorial.SaveTutorialProgress(1, (_saveProcess) => {
					if(!_saveProcess.isError) {
						JsonData result = _saveProcess.json.FirstArrayData("result");
						AccountManager.Instance.Account.tutorialProgress = (int)result["tutorialProgress"];
						// Only a nonzero server value runs the check again.
						if(AccountManager.Instance.Account.tutorialProgress != 0) {
							CheckTutorialProgress();
						}
					}
				});
				break;
			case TutorialState.BATTLE :
				GameData.Instance.selectedEpisode = new Shield.StoryLink.Struct.Episode();
				GameData.Instance.selectedEpisode.episodeId = "0000001";
				GameData.Instance.selectedEpisode.missionIds = new Shield.StoryLink.Struct.MissionIdForDifficulty();
				// The mission id is the episode id with "1" appended, giving "00000011".
				GameData.Instance.selectedEpisode.missionIds.normal = GameData.Instance.selectedEpisode.episodeId + "1";
				GameData.Instance.selectedEpisode.storyModeState = Shield.Story.StoryModeState.OP;
				GameData.Instance.selectedEpisode.selectedGame = Shield.StoryLink.Struct.SelectedGame.Tutorial;
				GameData.Instance.selectedDifficulty = Shield.Story.Difficulty.Normal;

				GameData.Instance.Server_Data = new CStartMission();
				SceneManager.Instance.GoTo(SceneName.STORYMODE);
				break;
				
			case TutorialState.GACHA :
				SceneManager.Instance.GoTo(SceneName.TUTORIALLOBBY);
				break;
			case TutorialState.DECKEDIT :
				SceneManager.Instance.GoTo(SceneName.TUTORIALLOBBY);
				break;
			case TutorialState.ENHANCEMENT :
				SceneManager.Instance.GoTo(SceneName.TUTORIALLOBBY);
				break;
			case TutorialState.LIMITBREAK :
				SceneManager.Instance.GoTo(SceneName.TUTORIALLOBBY);
				break;
			case TutorialState.ACHIEVEMENT :
				SceneManager.Instance.GoTo(SceneName.TUTORIALLOBBY);
				break;
			case TutorialState.BUNDLE :
				SceneManager.Instance.GoTo(SceneName.LOADTITLE);
				break;
			default :
				Debug.LogError("TutorialState : " + (TutorialState)(AccountManager.Instance.Account.tutorialProgress));
				break;
		}
	}

	/// <summary>
	/// On first access, creates a GameObject that survives scene loads and adds this component to
	/// it; later calls return that instance.
	/// </summary>
	public static TutorialManager Instance {
		get {
			if(instance == null) {
				GameObject singletonObject = new GameObject("TutorialManager");
 				DontDestroyOnLoad( singletonObject );
				instance = singletonObject.AddComponent<TutorialManager>();
			}
			return instance;
		}
	}
}
