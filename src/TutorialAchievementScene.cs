/*
 * Runs the forced tutorial on the achievement screen as a chain of six numbered steps. Awake
 * starts fetching the achievement lists from the server, adds the shared TutorialCommon prefab and
 * runs step one. Every step registers FinishTutorial as TutorialCommon's post-event delegate, and
 * FinishTutorial advances currentTutorial and calls the matching step method. Step four starts the
 * first achievement list's reward sequence and saves tutorial progress, and step six leaves for
 * the title loading scene.
 */
using LitJson;
using MATSDK;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using GooglePlayGames;
using Shield.Achievement;

public class TutorialAchievementScene : BaseScene
{
    public enum TutorialState
    {
        NONE,
        TUTORIAL1,
        TUTORIAL2,
        TUTORIAL3,
        TUTORIAL4,
        TUTORIAL5,
        TUTORIAL6
    }

    [SerializeField]
    private GameObject PanelFrame;
    [SerializeField]
    private GameObject ClearReward;

    public TutorialCommon tutorialCommon;

    /// <summary>
    /// Three lists; InitAchievementList fills entry i from table category i + 1.
    /// </summary>
    public TutorialAchievementList[] achievementList = new TutorialAchievementList[3];
    public TutorialState currentTutorial = TutorialState.TUTORIAL1;

    private void Awake()
    {
        InitAchievementList();

        // NONE has no step method, so steps count from TUTORIAL1.
        currentTutorial = TutorialState.TUTORIAL1;

        GameObject tutorialCommonObject = NGUITools.AddChild(gameObject, ObjectLoader.Load("prefabs/Tutorial/TutorialCommon", false) as GameObject);
        tutorialCommon = tutorialCommonObject.GetComponent<TutorialCommon>();

        // InitAchievementList only sends a request; the lists are filled later, in its callback.
        tutorial1();
    }

    public override void Update()
    {
    }

    private void GotoNextTutorial()
    {
        switch (currentTutorial)
        {
            case TutorialState.TUTORIAL1:
                tutorial1();
                break;
            case TutorialState.TUTORIAL2:
                tutorial2();
                break;
            case TutorialState.TUTORIAL3:
                tutorial3();
                break;
            case TutorialState.TUTORIAL4:
                tutorial4();
                break;
            case TutorialState.TUTORIAL5:
                tutorial5();
                break;
            case TutorialState.TUTORIAL6:
                tutorial6();
                break;
        }
    }

    private void SetBasicForceState(string talkBoxKey, string imageFileName, bool isNextButton)
    {
        // A null or empty key skips the talk box and leaves the next button as it is.
        if (!string.IsNullOrEmpty(talkBoxKey))
        {
            tutorialCommon.ShowTalkBox(talkBoxKey, imageFileName, false);

            if (isNextButton)
                tutorialCommon.ShowNextButton();
            else
                tutorialCommon.HideNextButton();
        }

        // Every step goes through here, so each one leaves FinishTutorial as the post-event
        // delegate.
        tutorialCommon.postEventDelegate = new TutorialCommon.PostEventDelegate(FinishTutorial);
    }

    private void FinishTutorial()
    {
        // Example: from TUTORIAL3 this runs tutorial4. Past TUTORIAL6 no case matches, so nothing
        // more runs.
        currentTutorial += 1;
        GotoNextTutorial();
        Debug.Log("currentTutorial : " + currentTutorial);
    }

    private void tutorial1()
    {
        SetBasicForceState("5012", null, true);
        tutorialCommon.CreateBackBoard(new Vector3(1087, 440, 0), 977, 763);
        tutorialCommon.SetBackBoardAlpha(0.5f);
        // Only step one wires the next button to end the step directly.
        tutorialCommon.SetNextButtonEvent(new EventDelegate(delegate ()
        {
            tutorialCommon.FinishTutorial();
        }));
    }

    private void tutorial2()
    {
        SetBasicForceState("5013", null, true);
        tutorialCommon.CreateBackBoard(new Vector3(280, 290, 0), 477, 574);
        tutorialCommon.SetBackBoardAlpha(0.5f);
    }

    private void tutorial3()
    {
        SetBasicForceState("5014", null, true);
        // A zero-size board at the origin; steps five and six use the same board.
        tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
        tutorialCommon.SetBackBoardAlpha(0.5f);
    }

    private void tutorial4()
    {
        // This step has no talk box, because the achievement list drives it.
        SetBasicForceState(null, null, false);
        tutorialCommon.CreateBackBoard(new Vector3(960, 280, 0), 300, 200);
        tutorialCommon.SetBackBoardAlpha(0.0f);
        // Starts the break sequence, which hands the step back to TutorialCommon once no cleared
        // reward is left; it needs InitAchievementList's callback to have filled the list first.
        achievementList[0].CheckAchievementState();

        // 7 matches the tutorialProgress threshold in
        // SelectionTutorialManager.IsForceTutorialFinished.
        tutorialCommon.SaveTutorialProgress(7);

        MATBinding.MeasureEvent("Tutorial Compleate");
    }

    private void tutorial5()
    {
        SetBasicForceState("5015", null, true);
        tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
        tutorialCommon.SetBackBoardAlpha(0.5f);
    }

    private void tutorial6()
    {
        SetBasicForceState("5015", null, false);
        tutorialCommon.CreateBackBoard(Vector3.zero, 0, 0);
        tutorialCommon.SetBackBoardAlpha(0.5f);

        Debug.Log("Goto bundle download page.");

        // Set before the scene change so the title scene can read it.
        Title.isAutoLogin = true;

        Destroy(SceneManager.Instance.QuickBar);

        SceneManager.Instance.GoTo(SceneName.LOADTITLE);
    }

    public void InitAchievementList()
    {
        Dictionary<string, AchievementTableData> achievementListDatas = TableManager.Instance.GetTableTypeValue<AchievementTableData>();
        CServer.Instance.Tutorial.GetAchievementList(delegate (CResponse r)
        {
            JsonData responseJson = r.json["result"];
            AchievementData[] achievementListData =
                JsonMapper.ToObject<AchievementData[]>(responseJson.ToJson());

            // The local achievementList below hides the field of the same name, so the field is
            // reached through this.
            for (var i = 0; i < achievementList.Length; i++)
            {
                var pairList = from a in achievementListDatas
                               where a.Value.category == i + 1
                               orderby a.Value.index
                               select a;

                // The join keeps the table's index order and drops both table rows the server did
                // not return and server entries that have no table row.
                List<AchievementData> achievementList = (from a in pairList
                                                         join dataByServer in achievementListData
                                                            on a.Key equals dataByServer.achievementId
                                                         select dataByServer).ToList();

                // Completed when every entry has its reward, which also covers an empty list.
                AchievementState achievementState = (achievementList.Count == achievementList.Where(it => it.isReceivedReward).Count()) ? AchievementState.Completed : AchievementState.None;

                Debug.Log("achievementList count : " + achievementList.Count);
                this.achievementList[i].Initialize(achievementState, pairList, achievementList);
            }

        });
    }

    public void MoveScene(GameObject panelElement)
    {
        // Reads AchievementElement, not TutorialAchievementElement, from the panel element.
        SceneManager.Instance.GoTo(panelElement.GetComponent<AchievementElement>().achievementTableData.targetScene);
        Close();
    }
}
