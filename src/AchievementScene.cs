/*
 * Builds three achievement category tabs by joining the local achievement table with the progress
 * the server reports, and unlocks each category only once the one before it has every reward
 * received. Awake starts the server request, and its callback fills every AchievementList and then
 * calls SetStartTab, so the starting tab depends on the currentTabIndex counted in that callback.
 * OnTabButton shows the chosen tab's objects and offsets the rest. MoveScene sends an element's
 * target either to an external page handler or to SceneManager, then closes this scene. The two
 * external handlers report a property increment and rebuild only the first category.
 */
using LitJson;
using Shield.Achievement;
using UniLinq;
using UnityEngine;

public class AchievementScene : BaseScene
{

    [SerializeField]
    GameObject AchievementFrame;

    [SerializeField]
    GameObject ClearReward;

    public GameObject[] ToggleButtons;

    public int currentTabIndex; 
    public AchievementList[] achievementList = new AchievementList[3];

    private void Awake()
    {
        InitAchievementList();
    }
    public void InitAchievementList()
    {
        //load from table

        var achievementListDatas = TableManager.Instance.GetTableTypeValue<AchievementTableData>();

        // The lists are built inside the asynchronous callback, so achievementList and
        // currentTabIndex change only after the server answers; the table data is read before the
        // request.
        CServer.Instance.Tutorial.GetAchievementList(r =>
        {
            JsonData data = r.json["result"];
            var achievementServerDatas = JsonMapper.ToObject<AchievementData[]>(data.ToJson());
            // Table categories are numbered from 1, so array slot i holds category i + 1.
            for(int i = 0; i < achievementList.Length; i++)
            {

                // This is a deferred query ordered by each row's index, and it is passed as is to
                // Initialize.
                var tableData = from a in achievementListDatas
                                where a.Value.category == i + 1
                                orderby a.Value.index
                    select a;

                // The inner join keeps table order and drops table rows with no server entry as
                // well as server entries with no table row.
                var dataList = (from keyValueData in tableData
                                join achievement in achievementServerDatas on keyValueData.Key equals achievement.achievementId
                                select achievement).ToList<AchievementData>();

                // A category is Completed only when every joined entry has its reward received; an
                // empty list also counts as Completed because 0 equals 0. For example, 5 entries
                // with 3 received gives Progress.
                var state = (dataList.Count != dataList.Count(it => it.isReceivedReward)) ? AchievementState.Progress : AchievementState.Completed;

                // Locking cascades: if category 1 is not Completed, category 2 is Locked, and
                // because Locked is not Completed, category 3 is Locked too.
                if( i != 0 && achievementList[i - 1].achievementState != AchievementState.Completed)
                {
                    state = AchievementState.Locked;
                }

                achievementList[i].Initialize(state, tableData, dataList);
                //toggle 수정
                if(i != 2 && state == AchievementState.Completed){
                    currentTabIndex++;
                }
            }
            SetStartTab();
        });
    }

    public void SetStartTab()
    {
        // Buttons and lists share an index, so ToggleButtons must not be longer than
        // achievementList.
        for(int i = 0; i < ToggleButtons.Count(); i++)
        {
            ToggleButtons[i].GetComponent<UIToggle>().startsActive = (i == currentTabIndex);
            for(int j = 0; j < ToggleButtons[i].GetComponent<UIToggledObjects>().activate.Count; j++)
            {
                ToggleButtons[i].GetComponent<UIToggledObjects>().activate[j].SetActive((i == currentTabIndex));    
            }
            achievementList[i].CheckAchievementState();
        }
        // Runs OnTabButton as well so that the position offset is applied to the starting tab.
        OnTabButton(ToggleButtons[currentTabIndex]);
    }



    /// <summary>
    /// Compares the given object by reference with each button to find the selected tab.
    /// </summary>
    public void OnTabButton(GameObject currentTab)
    {
        for (int i = 0; i < ToggleButtons.Count(); i++)
        {
            for (int j = 0; j < ToggleButtons[i].GetComponent<UIToggledObjects>().activate.Count; j++)
            {
                ToggleButtons[i].GetComponent<UIToggledObjects>().activate[j].SetActive(ToggleButtons[i] == currentTab);
            }

            if (ToggleButtons[i] == currentTab)
            {
                ToggleButtons[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                // Tabs that are not selected sit 30 units to the left of the selected one, which
                // stays at the local origin.
                ToggleButtons[i].transform.localPosition = new Vector3(-30,0,0);
            }
        }
    }   


    public void MoveScene(GameObject achievementElement)
    {
        // The destination comes from the table row attached to the clicked element.
        string moveSceneName = achievementElement.GetComponent<AchievementElement>().achievementTableData.targetScene;


        // Two special targets, matched without regard to case, open an external page instead of a
        // scene and skip Close.
        if(string.Compare(moveSceneName, "Review", true) == 0)
        {
            OpenMarketReview();
            return;
        }
        else if (string.Compare(moveSceneName, "twitter", true) == 0)
        {
            OpenTwitter();
            return;
        }

        // When asset bundles are enabled, any name not in this list gets an underscore and the
        // configured version appended before loading.
        if (Configuration.Instance.EnableAssetBundle)
        {
            if (moveSceneName == SceneName.GACHANORMAL ||
                moveSceneName == SceneName.GACHATIME ||
                moveSceneName == SceneName.CHARACTERDETAILINFO ||
                moveSceneName == SceneName.CHARACTERDETAILSKILL ||
                moveSceneName == SceneName.CHARACTERDETAILACCESSORY ||
                moveSceneName == SceneName.INVENTORYACCESSORY ||
                moveSceneName == SceneName.INVENTORYITEM ||
                moveSceneName == SceneName.ACCESSORYENHANCEMENT ||
                moveSceneName == SceneName.ACCESSORYCRAFT ||
                moveSceneName == SceneName.ACCESSORYEXTRACT ||
                moveSceneName == SceneName.SELECTMISSIONNORMAL ||
                moveSceneName == SceneName.SELECTMISSIONEVENT ||
                moveSceneName == SceneName.FRIENDLISTREQUEST ||
                moveSceneName == SceneName.FRIENDLISTSEARCH )
            {

            }
            else
            {
                moveSceneName = moveSceneName + "_" + Configuration.Instance.version;
            }
            
        }
        // GoTo runs before Close, and Close destroys this scene.
        SceneManager.Instance.GoTo(moveSceneName);
        Close();
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/sample_game_official");
        // After the page opens, the server is told to raise the "writeReview" property, and the
        // list is fetched again once that call returns.
        CServer.Instance.Tutorial.IncreaseAchievementProperty("writeReview", 1, r =>
        {
            Debug.Log("OpenReviewPage() -> IncreaseAchievementProperty()");
            CServer.Instance.Tutorial.GetAchievementList(rr =>
            {
                JsonData data = rr.json["result"];
                var achievementListDatas = TableManager.Instance.GetTableTypeValue<AchievementTableData>();
                var achievementServerDatas = JsonMapper.ToObject<AchievementData[]>(data.ToJson());



                var tableData = from a in achievementListDatas
                                where a.Value.category == 1
                                orderby a.Value.index
                                select a;

                var dataList = (from keyValueData in tableData
                                join achievement in achievementServerDatas on keyValueData.Key equals achievement.achievementId
                                select achievement).ToList<AchievementData>();

                var state = (dataList.Count != dataList.Count(it => it.isReceivedReward)) ? AchievementState.Progress : AchievementState.Completed;

                // Only slot 0 is rebuilt, with no lock check; CheckAchievementState is called
                // directly because SetStartTab does not run again.
                achievementList[0].Initialize(state, tableData, dataList);
                achievementList[0].CheckAchievementState();
            });
        });

    }

    public void OpenMarketReview()
    {
        // Reaches the current activity of the Unity Android player through the Java bridge and
        // calls its OpenMarketReview method.
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("OpenMarketReview");
        CServer.Instance.Tutorial.IncreaseAchievementProperty("writeReview", 1, r =>
        {
            Debug.Log("OpenReviewPage() -> IncreaseAchievementProperty()");
            CServer.Instance.Tutorial.GetAchievementList(rr =>
            {
                JsonData data = rr.json["result"];
                var achievementListDatas = TableManager.Instance.GetTableTypeValue<AchievementTableData>();
                var achievementServerDatas = JsonMapper.ToObject<AchievementData[]>(data.ToJson());



                var tableData = from a in achievementListDatas
                                where a.Value.category == 1
                                orderby a.Value.index
                                select a;

                var dataList = (from keyValueData in tableData
                                join achievement in achievementServerDatas on keyValueData.Key equals achievement.achievementId
                                select achievement).ToList<AchievementData>();

                var state = (dataList.Count != dataList.Count(it => it.isReceivedReward)) ? AchievementState.Progress : AchievementState.Completed;

                achievementList[0].Initialize(state, tableData, dataList);
                achievementList[0].CheckAchievementState();
            });
        });
    }
}
