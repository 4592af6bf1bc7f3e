/*
 * Checks that a mission may begin, then runs a start-then-end exchange with the server and finally
 * returns to the story mode scene. MissionStart checks the party leader, AP and inventory space,
 * then requests the deck and starts the mission inside that callback. Two coroutines poll the
 * shared currentMissionState field once per frame. EndMissionSend waits for the start result and
 * sends the end request. EndMissionResult waits for the end result, then switches the music and
 * the scene. The field is reset to NONE before each request, so each coroutine only moves on once
 * the callback of its own request has set a new state.
 */
using Shield;
using Shield.StoryLink;

using System.Linq;
using System.Collections;
using UnityEngine;

public class MissonClear : MonoBehaviour 
{
    #region Enums

    /// <summary>
    /// Written by server callbacks and read by the polling coroutines; NONE means the request being
    /// waited on has not answered yet.
    /// </summary>
    enum MISSIONSTATE
    {
        NONE,
        MISSIONSTARTSUCCESS,
        MISSIONSTARTFAIL,
        MISSIONENDSUCCESS,
        MISSIONENDFAIL
    }
    #endregion
    #region Fields

    private SelectMission selectMission;
    [SerializeField]
    private SelectDeck selectDeck;

    MISSIONSTATE currentMissionState;

    #endregion
    #region Unity

    // Use this for initialization

    void Awake()
    {
        // The object hides itself on load; Start only runs once something else activates it.
        gameObject.SetActive(false);
    }
    void Start()
    {
        // selectMission is not serialized, so unless already set it is taken from the object named
        // "UI Root".
        if (selectMission == null)
        {
            selectMission = GameObject.Find("UI Root").GetComponent<SelectMission>();
        }

    }

    #endregion
    #region Methods
	
    public void MissionStart()
    {
        //1. 팀에 리더 캐릭터가 선택되었는지 체크합니다.
        int currentSelectedPartyIndex = selectDeck.GetComponentInChildren<PageSelect>().select;
        // Slot 0 of the chosen party is treated as the leader; an empty or null templateId there
        // means no leader was picked.
        if (string.IsNullOrEmpty(AccountManager.Instance.Account.party.GetParty(currentSelectedPartyIndex)[0].templateId))
        {
            // 실패 Case
            // 리더 캐릭터를 선택해 주세요.
            new Shield.Dialog.DialogTools("Warning", "SelectLeaderCharacter",Shield.Dialog.DialogType.Alert, null, null);
            return;
        }

        // 2. 체력의 차감이 가능한지 체크 합니다.
        if (AccountManager.Instance.Account.maxAP < selectMission.consumeAP)
        {
            // The cost is above the maximum AP, so no amount of recovery could pay for it; this
            // differs from the shortage case below, which opens the refill popup.
            new Shield.Dialog.DialogTools(string.Empty, "APNotPlayLimitOver", Shield.Dialog.DialogType.Alert, null, null);    
            return;
        }
        else if (AccountManager.Instance.Account.AP.Value < selectMission.consumeAP)
        {
            MakeAPShortagePopup();
            return; 
        }

        // 3. 인벤토리의 체크
        if (AccountManager.Instance.Account.CharacterInventory.Count >= AccountManager.Instance.Account.inventory.characterInventoryMaxCount)
        {
            // Counts equal to the limit already block the start, e.g. 100 characters with a
            // maximum of 100.
            new Shield.Dialog.DialogTools("InventoryFull", "CardInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Character);
            return;
        }
        else if (AccountManager.Instance.Account.AccessoryInventory.Count >= AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount)
        {
            new Shield.Dialog.DialogTools("InventoryFull", "AccessoryInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Accessory);
            return;
        }

        // Reset so EndMissionSend waits for this attempt's start result rather than a state left
        // from an earlier run.
        currentMissionState = MISSIONSTATE.NONE;

        // StartMission is only sent after the deck request succeeds; a failure at either step sets
        // MISSIONSTARTFAIL so the waiting coroutine stops.
        CServer.Instance.Deck.GetDeck(0, r =>
            {
                if (!r.isError) // 성공적으로 처리된 경우
                {
                    // 1. 스토리 모드 시작
                    CServer.Instance.Story.StartMission(selectMission.SelectedEpisode.episodeId, selectDeck.selectedCompanion.userId, (int)selectMission.SelectedDifficulty, 0, QuestState.story, rr =>
                    {
                        if (!rr.isError)
                        {
                            var response = rr as CStartMission;
                            // The response and selection are kept in GameData because
                            // EndMissionSend reads missionId from Server_Data and EndMissionResult
                            // reads selectedEpisode.
                            GameData.Instance.Server_Data = response;
                            GameData.Instance.selectedEpisode = selectMission.SelectedEpisode;
                            GameData.Instance.selectedDifficulty = selectMission.SelectedDifficulty;
                                    
                            this.currentMissionState = MISSIONSTATE.MISSIONSTARTSUCCESS;
                        }
                        else
                        {
                            this.currentMissionState = MISSIONSTATE.MISSIONSTARTFAIL;
                            GameObject go = Instantiate(Resources.Load("Prefabs/UI/Dialog_alert")) as GameObject;

                            go.GetComponent<DialogBase>().Init("Error", "미션 시작 실패 다시 한번 ....");
                        }
                    });
                }
                else
                {
                    this.currentMissionState = MISSIONSTATE.MISSIONSTARTFAIL;

                    GameObject go = Instantiate(Resources.Load("Prefabs/UI/Dialog_alert")) as GameObject;

                    go.GetComponent<DialogBase>().Init("Error", "미션 시작 실패(덱 관련 오류) 다시 한번 ....");
                }
            });
        
        // 미션종료에 대한 대기(연출이 끝난 후라 시간이 있을수 있다)
        StartCoroutine(EndMissionSend());
    }

    void MakeAPShortagePopup()
    {
        // The popup is added under the root of this hierarchy, and depth 50 draws it above panels
        // with a lower depth.
        GameObject go = NGUITools.AddChild(transform.root.gameObject, ObjectLoader.Load("Prefabs/UI/APBPShortagePopup") as GameObject);
        go.GetComponent<UIPanel>().depth = 50;
        go.GetComponent<APBPShortagePopup>().Init(APBPShortagePopup.ShortageType.AP);
    }


    IEnumerator EndMissionSend()
    {
        // Yields one frame at a time until a start callback replaces NONE.
        while (currentMissionState == MISSIONSTATE.NONE)
        {
            yield return null;
        }

        if (currentMissionState == MISSIONSTATE.MISSIONSTARTFAIL)
        {
            yield break;
        }

        // Reset again, otherwise EndMissionResult would see MISSIONSTARTSUCCESS and leave before
        // the end request answers.
        currentMissionState = MISSIONSTATE.NONE;


        CServer.Instance.Story.EndMission(GameData.Instance.Server_Data.missionId, true, QuestState.story, rr =>
        {
            if (!rr.isError)
            {
                var response = rr as CEndMission;

                // Account currencies are overwritten with the totals the server returns, while the
                // returned characters, accessories and items are added to the inventory.
                AccountManager.Instance.Account.EXP.Value = response.user.EXP;
                AccountManager.Instance.Account.gachaPoint.Value = response.user.gachaPoint;
                AccountManager.Instance.Account.gold.Value = response.user.gold;

                AccountManager.Instance.Account.freeStone.Value = response.user.freeStone;
                AccountManager.Instance.Account.inventory.Add(response.user.characters);
                AccountManager.Instance.Account.inventory.Add(response.user.accessories);
                AccountManager.Instance.Account.inventory.Add(response.user.items);

                // MESSAGE: RaidBoss Add
                if (response.raidboss != null)
                {
                    // A raid boss in the response is stored in RaidData and flagged as met.
                    RaidData.Instance.met = true;
                    RaidData.Instance.metRaidboss = response.raidboss;
                }

                StoryLinkManager.Instance.SetEpisodeClearState(GameData.Instance.selectedEpisode.episodeId, response.user.updatedClearState);
                if (response.user.unlockedQuests != null)
                {
                    // Each unlocked quest's id is passed on to unlock the matching episode.
                    var q = response.user.unlockedQuests.Select(item => item.questId);
                    foreach (var questId in q)
                    {
                        StoryLinkManager.Instance.UnlockEpisodeById(questId);
                    }
                }
                currentMissionState = MISSIONSTATE.MISSIONENDSUCCESS;
            }
            else
            {
                currentMissionState = MISSIONSTATE.MISSIONENDFAIL;
                GameObject go = Instantiate(Resources.Load("Prefabs/UI/Dialog_alert")) as GameObject;
                go.GetComponent<DialogBase>().Init("Error", "미션 종료 실패 다시 한번...");
            }
        });
            

        
        // Started right after sending the request rather than inside its callback; it polls for
        // the callback's result.
        StartCoroutine(EndMissionResult());
    }

    IEnumerator EndMissionResult()
    {
        while (currentMissionState == MISSIONSTATE.NONE)
        {
            yield return null;
        }

        // On an end failure the error dialog stays up and no scene change happens.
        if (currentMissionState == MISSIONSTATE.MISSIONENDFAIL)
        {
            yield break;
        }


        //INGAME BGM 플레이 LOBY
        SoundManager.Instance.Change(SoundManager.Instance.title, Shield.EnumSet.SoundType.BGM);
        SoundManager.Instance.SetVolume(Shield.EnumSet.SoundType.BGM, 0.2f);
        SoundManager.Instance.Play(Shield.EnumSet.SoundType.BGM);

        // The episode is marked ED, and the UI stack and current scene are cleared before going to
        // STORYMODE.
        GameData.Instance.selectedEpisode.storyModeState = Shield.Story.StoryModeState.ED;
        SceneManager.Instance.UIStack.Clear();
        SceneManager.Instance.PopScene();
        SceneManager.Instance.GoTo(SceneName.STORYMODE);
      
    }

    #endregion
}
