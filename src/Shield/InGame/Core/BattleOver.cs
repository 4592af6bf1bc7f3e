/*
 * Ends the current battle with the server when the object starts, taking a different path for raid
 * boss games. Raid battles run a coroutine that reports the boss's accumulated damage, waits until
 * the server callback fires, adjusts the returned raid data, then builds the result UI. Other
 * games end the story mission and go to the lobby from the callback.
 */
using Shield.StoryLink.Struct;
using System.Collections;
using UnityEngine;

namespace Shield.InGame.Core
{
	public class BattleOver : MonoBehaviour {

		// Use this for initialization
		void Start () {
			var selectedGame = GameData.Instance.selectedEpisode.selectedGame;
			switch (selectedGame)
			{
				// Raid battles use a coroutine because they must wait for the server reply before
				// building UI.
				case SelectedGame.Raidboss:
					StartCoroutine(RaidOverCall());
					break;

				default:
					BattleOverCall();
					break;
			}
		}
		private void BattleOverCall()
		{
			CServer.Instance.Story.EndMission(CServer.Instance.Story.Missioninfo.missionId, false,
				GameData.Instance.selectedEpisode.questState, (CResponse rr) => {
					Debug.LogWarning("Game Over");

					GoLobby();
				});
		}
		private IEnumerator RaidOverCall()
		{
			// Reset first so a missing boss object reports zero damage.
			RaidData.Instance.totalDamage = 0;
			if (RaidData.Instance.raidbossObject != null){
				RaidData.Instance.totalDamage = RaidData.Instance.raidbossObject.GetComponent<Enemy_Character>().totalDamage;
			}
			bool requestComplete = false;
			CServer.Instance.Raidboss.EndRaidMission(GameData.Instance.Server_Data.missionId, RaidData.Instance.totalDamage, (CResponse res) => {
				Debug.LogWarning("Game Over");

				// Remaining HP is the pre-fight HP minus this fight's damage, e.g. 1000 - 250 =
				// 750.
				CServer.Instance.Raidboss.endRaidMission.raidboss.HP = CServer.Instance.Raidboss.raidMission.raidboss.HP - RaidData.Instance.totalDamage;
				CServer.Instance.Raidboss.endRaidMission.raidboss.state = Raidboss.RaidState.Escaped.ToString();

				requestComplete = true;
			});
			// If the callback never runs, this loop never ends and the result UI is never shown.
			while(!requestComplete){
				yield return new WaitForEndOfFrame();
			}
			GameObject resultFrame = NGUITools.AddChild(UIRoot.list[0].gameObject, ObjectLoader.Load("Prefabs/UI/ResultFrame", false) as GameObject);
			GameData.Instance.resultScreen = resultFrame;
			// Starts the frame at its opening animation's from position.
			resultFrame.transform.localPosition = resultFrame.GetComponent<Result_Frame_Animation>().Start_Ani.from;
			GameObject raidResultObject = NGUITools.AddChild(resultFrame, ObjectLoader.Load("Prefabs/UI/RaidResult", false) as GameObject);
			RaidResult raidResult = raidResultObject.GetComponent<RaidResult>();
			raidResult.Init(CServer.Instance.Raidboss.endRaidMission);
			yield return null;
		}
		private void GoLobby()
		{
			TimeManager.Instance.NormalSpeed();
			SceneManager.Instance.GoTo(SceneName.LOBBY);
		}
	}
}
