/*
 * Runs one page of achievements. Initialize builds up to nine rows from server data and prepares
 * the page's completion reward. CheckCompleteState then claims cleared rows one at a time:
 * PlayBreakEffect starts the first row's animation, the row claims its reward, and the reward
 * popup's OK calls CheckCompleteState again for the next row. Once every row has been claimed,
 * ReceiveAllReward claims the page reward. It then plays timed completion effects and opens a
 * popup whose OK moves to the next tab. OnDisable finishes a sequence that was cut short when the
 * page is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

namespace Shield.Achievement
{
    public class AchievementList : MonoBehaviour
    {
        /// <summary>
        /// The number of rows built per page. This is also the received count that
        /// CheckCompleteState requires before the page reward can be claimed.
        /// </summary>
        private const int ACHIEVEMENT_MAX_COUNT = 9;

        [SerializeField]
        private AchievementScene uiRoot;
        [SerializeField]
        private UIGrid grid;
        [SerializeField]
        private GameObject achievementTemplate;
        [SerializeField]
        private UI2DSprite rewardBackImage;
        [SerializeField]
        private GameObject clearReward;
        [SerializeField]
        private UI2DSprite rewardImage;
        [SerializeField]
        private RecursiveLocalize rewardName;
        [SerializeField]
        private GameObject lockedMessage;
        [SerializeField]
        private GameObject completeImage;
        [SerializeField]
        private GameObject completeImage_PostEffect;
        [SerializeField]
        private GameObject achievementList_ClearEffect;

        private List<AchievementElement> achievementElementList = new List<AchievementElement>(); //클라이언트 자체 체크를 위한 리스트
        public List<AchievementData> achievementList = new List<AchievementData>();             //서버에서 받아온 정보
        private AchievementTableData allRewardData;
        public AchievementState achievementState;
        private RewardData rewardInfo;
        private RewardData allRewardInfo;
        private bool isEffectPlaying = false;
        private List<AchievementElement> completedAchievementList;
        private GameObject rewardPopup;
        private GameObject allRewardPopup;

        /// <summary>
        /// Stores the state even when the list is empty, and then returns before any rows are
        /// built.
        /// </summary>
        public void Initialize(AchievementState achievementState, IOrderedEnumerable<KeyValuePair<string, AchievementTableData>> achievementTableList, List<AchievementData> achievementList)
        {
            this.achievementState = achievementState;
            if (achievementList == null || achievementList.Count == 0)
            {
                Debug.LogError("achievementList is null or zero.");
                return;
            }
            // A count other than 10 is only logged. Building continues with whatever entries are
            // there.
            if (achievementList.Count != 10)
            {
                Debug.LogError("achievement table count differs from the server table. servertable count : " + achievementList.Count);
            }
            while (grid.transform.childCount > 0)
                DestroyImmediate(grid.transform.GetChild(0).gameObject);
            achievementElementList.Clear();
            this.achievementList = achievementList;
            // Always builds exactly ACHIEVEMENT_MAX_COUNT rows. A row without a server entry stays
            // hidden and is left out of achievementElementList, and so are any server entries past
            // the ninth.
            for (int i = 0; i < ACHIEVEMENT_MAX_COUNT; i++)
            {
                GameObject child = NGUITools.AddChild(grid.gameObject, achievementTemplate);
                if (achievementList.Count > i && achievementList[i] != null)
                {
                    // Rows whose reward was already received are created hidden, but they still
                    // join achievementElementList so they count toward the page reward.
                    child.SetActive(!achievementList[i].isReceivedReward);
                    AchievementElement ate = child.GetComponent<AchievementElement>();
                    ate.Init(achievementList[i]);
                    achievementElementList.Add(ate);
                }
                else
                {
                    child.SetActive(false);
                }
            }
            grid.repositionNow = true;
            // The page reward is the table row for the last entry in achievementTableList.
            allRewardData = TableManager.Instance.GetDataByKey<AchievementTableData>(achievementTableList.Last().Value.achievementId);
            SetAllRewardInfo();
        }

        /// <summary>
        /// In the None state, the claim sequence only starts while this object is active. Completed
        /// snaps straight to the final visuals, and Locked shows the lock message.
        /// </summary>
        public void CheckAchievementState()
        {
            switch(achievementState)
            {
                case AchievementState.None:
                    if (gameObject.activeSelf) CheckCompleteState();
                    break;
                case AchievementState.Completed:
                    rewardBackImage.alpha = 1.0f;
                    completeImage.SetActive(true);
                    break;
                case AchievementState.Locked:
                    lockedMessage.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Stores the reward that CreateRewardPopup will show. It is called by a row just before it
        /// opens that popup.
        /// </summary>
        public void SetRewardInfo(AchievementTableData achievementTableData)
        {
            rewardInfo = new RewardData();
            rewardInfo.type = achievementTableData.rewardType;
            rewardInfo.templateId = achievementTableData.rewardTemplateId;
            rewardInfo.amount = achievementTableData.rewardAmount;
        }

        private void SetAllRewardInfo()
        {
            if (allRewardData == null)
                return;
            allRewardInfo = new RewardData();
            allRewardInfo.type = allRewardData.rewardType;
            allRewardInfo.templateId = allRewardData.rewardTemplateId;
            allRewardInfo.amount = allRewardData.rewardAmount;
            // The reward sprite path is built from this object's name, so each page's GameObject
            // name must match an image under Image/Achievement.
            rewardImage.sprite2D = ObjectLoader.Load("Image/Achievement/" + gameObject.name) as Sprite;
            // Only character and free-stone rewards get a background image and a name key. For any
            // other type, both keep their previous values.
            switch (allRewardInfo.rewardType)
            {
                case CommonRewardType.Character:
                    CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(allRewardInfo.templateId);
                    Debug.Log("Image/Illustration/" + characterData.characterImage + "/all");
                    rewardBackImage.sprite2D = ObjectLoader.Load("Image/Illustration/" + characterData.characterImage + "/card", true) as Sprite;
                    rewardName.key = characterData.displayName[Locale.GetCurrentLanguageCodeint()];
                    break;
                case CommonRewardType.FreeStone:
                    rewardBackImage.sprite2D = ObjectLoader.Load("Image/Achievement/" + gameObject.name) as Sprite;
                    rewardName.key = "HOKUTOSTONE";
                    break;
            }
            rewardName.OnLocalize();
        }

        public void CheckCompleteState()
        {
            // Collects the rows that are cleared but not yet claimed. Their order follows the
            // rows, so the first unclaimed row is always the one played next.
            completedAchievementList = (from it in achievementElementList where it.achievementData.isCleared && !it.achievementData.isReceivedReward select it).ToList();
            Debug.Log("CheckCompleteState() count : " + completedAchievementList.Count);
            if(completedAchievementList.Count > 0)
            {
                StartCoroutine(PlayBreakEffect());
            }
            else if((from data in achievementElementList where data.achievementData.isReceivedReward select data).Count() == ACHIEVEMENT_MAX_COUNT)
            {
                // Reached only when nothing is left to claim and all nine rows are marked
                // received. For example, with eight received and one not cleared, nothing happens.
                ReceiveAllReward();
            }
        }

        /// <summary>
        /// Plays only the first pending row. The wait ends when that row's isPlaying becomes false,
        /// which happens only in the row's successful StopAndDestroyEffect callback.
        /// </summary>
        public IEnumerator PlayBreakEffect()
        {
            isEffectPlaying = true;
            if (completedAchievementList[0].achievementData.isCleared)
            {
                completedAchievementList[0].EnableAnimationState();
                while (completedAchievementList[0].isPlaying)
                    yield return new WaitForEndOfFrame();
            }

            yield return null;
            // isEffectPlaying stays true while an effect plays, so the cleanup in OnDisable runs
            // if the list is hidden mid-effect.
            isEffectPlaying = false;
        }

        private void ReceiveAllReward()
        {
            // Fetches the achievement list from the server first, and only if that succeeds claims
            // the page reward.
            CServer.Instance.Tutorial.GetAchievementList((r) => {
                if (!r.isError)
                {
                    CServer.Instance.Tutorial.ReceiveAchievementReward(allRewardData.achievementId, (rr) =>
                    {
                        achievementState = AchievementState.Completed;
                        ReportAchievement(allRewardData.googleAchievementId);
                        achievementList_ClearEffect.SetActive(true);
                        SoundManager.Instance.SoundEffectPlay("sound/SE_4003");
                        rewardBackImage.GetComponent<TweenAlpha>().enabled = true;
                        // Completion visuals are staggered: the stamp appears at 0.3 s, its post
                        // effect 0.25 s later (about 0.55 s), and the reward popup at 2.0 s.
                        Invoke("PlayCompleteEffect", 0.3f);
                        Invoke("CreateAllRewardPopup", 2.0f);
                    });
                }
            });
        }

        /// <summary>
        /// True when every row in achievementElementList has been received. An empty list also
        /// gives true.
        /// </summary>
        private bool isReceivableAllReward
        {
            get
            {
                return (((from a in achievementElementList where a.achievementData.isReceivedReward == true select a).Count() == achievementElementList.Count) ? true : false);
            }
        }

        public void PlayCompleteEffect()
        {
            completeImage.SetActive(true);
            Invoke("PlayCompletePostEffect", 0.25f);
        }

        public void PlayCompletePostEffect()
        {
            completeImage_PostEffect.SetActive(true);
            SoundManager.Instance.SoundEffectPlay("sound/SE_4002");
            NGUITools.AddChild(completeImage, ObjectLoader.Load("Prefabs/UI/panel/panel_ComLight01_P") as GameObject);
        }

        /// <summary>
        /// The popup is added under this list's parent. Pressing OK re-runs CheckCompleteState,
        /// which moves the sequence on to the next cleared row.
        /// </summary>
        public void CreateRewardPopup()
        {
            rewardPopup = NGUITools.AddChild(transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/quest/RewardPopup") as GameObject);
            rewardPopup.GetComponent<RewardPopup>().SetRewards(RewardPopup.RewardType.AchievementReward, new RewardData[] { rewardInfo });
            rewardPopup.GetComponent<RewardPopup>().selectOK = new DialogBase.SelectOK(CheckCompleteState);
        }

        /// <summary>
        /// Pressing OK on this popup moves to the next tab rather than re-checking this page.
        /// </summary>
        public void CreateAllRewardPopup()
        {
            allRewardPopup = NGUITools.AddChild(transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/quest/RewardPopup") as GameObject);
            allRewardPopup.GetComponent<RewardPopup>().SetRewards(RewardPopup.RewardType.AchievementReward, new RewardData[] { allRewardInfo });
            allRewardPopup.GetComponent<RewardPopup>().selectOK = new DialogBase.SelectOK(GotoNextAchievementList);
        }

        private void GotoNextAchievementList()
        {
            // Advances the tab index and clamps it at 2. From index 1 it goes to 2, and from 2 it
            // stays at 2.
            uiRoot.currentTabIndex = (uiRoot.currentTabIndex + 1 <= 2) ? uiRoot.currentTabIndex + 1 : 2;
            uiRoot.achievementList[uiRoot.currentTabIndex].HideLockedMessage();
            uiRoot.OnTabButton(uiRoot.ToggleButtons[uiRoot.currentTabIndex]);
            uiRoot.achievementList[uiRoot.currentTabIndex].CheckAchievementState();
        }

        /// <summary>
        /// Unlocks the page only if it is Locked, and leaves the Completed and None states
        /// unchanged.
        /// </summary>
        public void HideLockedMessage()
        {
            if (achievementState == AchievementState.Locked)
            {
                achievementState = AchievementState.None;
                lockedMessage.SetActive(false);
            }
        }

        private void OnDisable()
        {
            //이펙트가 실행된 상태라면..
            if (isEffectPlaying)
            {
                //현재 클리어 되어 있는, 보상 받지 않은 애들 보상 강제로 주고!!
                if (completedAchievementList != null)
                {
                    // Each pending row sends its own claim. The row's guard skips rows that are
                    // already received or still waiting for a reply.
                    foreach (AchievementElement ate in completedAchievementList)
                    {
                        if (ate.achievementData.isCleared && !ate.achievementData.isReceivedReward)
                        {
                            ate.StopAndDestroyEffect();
                        }
                    }
                }
                // If every row is already received, the scheduled completion steps are cancelled
                // and the finished state is shown at once, with the stamp at full scale and no
                // tween.
                if (isReceivableAllReward)
                {
                    achievementState = AchievementState.Completed;
                    if (IsInvoking("PlayCompleteEffect")) CancelInvoke("PlayCompleteEffect");
                    if (IsInvoking("PlayCompletePostEffect")) CancelInvoke("PlayCompletePostEffect");
                    if (IsInvoking("CreateAllRewardPopup")) CancelInvoke("CreateAllRewardPopup");
                    rewardBackImage.alpha = 1.0f;
                    completeImage.SetActive(true);
                    completeImage.GetComponent<TweenScale>().enabled = false;
                    completeImage.transform.localScale = Vector3.one;
                    if (achievementList_ClearEffect != null) Destroy(achievementList_ClearEffect);
                    if (completeImage_PostEffect != null) Destroy(completeImage_PostEffect);
                    if (rewardPopup != null) Destroy(rewardPopup);
                }
                isEffectPlaying = false;
            }
        }

        public void ReportAchievement(string achievementId)
        {
            // Reports 100% progress on Google Play Games only when an id is given and the local
            // user is signed in. The result is only logged.
            if (!string.IsNullOrEmpty(achievementId) && Social.localUser.authenticated)
                PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, (bool r) => 
                {
                    Debug.Log("Google Achievement Id : " + achievementId);
                    Debug.Log("Google Achievement result : " + r);
                });
        }
    }
}
