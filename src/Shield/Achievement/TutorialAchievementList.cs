/*
 * Builds one category's grid of tutorial achievement rows and runs the reward sequence for it.
 * Initialize fills up to nine slots from the server data and prepares the category's all-clear
 * reward art. In state None, CheckCompleteState picks every cleared row whose reward has not been
 * received and plays the break effect on the first. The reward popup that row opens calls
 * CheckCompleteState again on OK, so rows are handled one at a time until none are left and the
 * tutorial step is handed back. OnDisable settles any effect cut short by hiding the list.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

namespace Shield.Achievement
{
    public class TutorialAchievementList : MonoBehaviour
    {
        /// <summary>
        /// Number of slots built in the grid; slots without data stay hidden.
        /// </summary>
        private const int ACHIEVEMENT_MAX_COUNT = 9;

        [SerializeField]
        private TutorialAchievementScene uiRoot;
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

        private AchievementTableData allRewardData;
        private AchievementState achievementState;
        private RewardData rewardInfo;
        private RewardData allRewardInfo;
        private bool isEffectPlaying = false;

        /// <summary>
        /// Rows that are cleared but not yet rewarded, rebuilt on each CheckCompleteState;
        /// PlayBreakEffect and OnDisable read it.
        /// </summary>
        private List<TutorialAchievementElement> completedAchievementList;

        /// <summary>
        /// Holds one component for each slot that got data, in the order of the given list.
        /// </summary>
        private List<TutorialAchievementElement> achievementElementList = new List<TutorialAchievementElement>();
        public List<AchievementData> achievementList = new List<AchievementData>();
        private GameObject rewardPopup = null;

        public void Initialize(AchievementState achievementState, IOrderedEnumerable<KeyValuePair<string, AchievementTableData>> achievementTableList, List<AchievementData> achievementList)
        {
            this.achievementState = achievementState;
            // The state is already stored at this point, so an empty list keeps it even though
            // nothing else is built.
            if (achievementList == null || achievementList.Count == 0)
            {
                Debug.LogError("achievementList is null or zero.");
                return;
            }

            if (achievementList.Count != 10)
            {
                Debug.LogError("achievement table count differs from the server table. servertable count : " + achievementList.Count);
            }

            // DestroyImmediate is needed here: Destroy is deferred to the end of the frame, so
            // childCount would not drop and the loop would not end.
            while (grid.transform.childCount > 0)
            {
                DestroyImmediate(grid.transform.GetChild(0).gameObject);
            }

            achievementElementList.Clear();
            this.achievementList = achievementList;

            for (int i = 0; i < ACHIEVEMENT_MAX_COUNT; i++)
            {
                var element = NGUITools.AddChild(grid.gameObject, achievementTemplate);

                // Rows whose reward was already received stay hidden but still go into
                // achievementElementList, so they count toward isReceivableAllReward.
                if (achievementList.Count > i && achievementList[i] != null)
                {
                    element.SetActive(!achievementList[i].isReceivedReward);
                    TutorialAchievementElement listElement = element.GetComponent<TutorialAchievementElement>();
                    listElement.Init(achievementList[i]);
                    achievementElementList.Add(listElement);
                }
                else
                {
                    element.SetActive(false);
                }
            }

            grid.repositionNow = true;

            // The all-clear reward comes from the last table entry, which is the one with the
            // highest index because the caller orders the list by index.
            allRewardData = TableManager.Instance.GetDataByKey<AchievementTableData>(achievementTableList.Last().Value.achievementId);
            SetAllRewardInfo();
        }

        public void CheckAchievementState()
        {
            switch (achievementState)
            {
                case AchievementState.None:
                    if (gameObject.activeSelf)
                    {
                        CheckCompleteState();
                    }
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
            {
                return;
            }

            allRewardInfo = new RewardData();
            allRewardInfo.type = allRewardData.rewardType;
            allRewardInfo.templateId = allRewardData.rewardTemplateId;
            allRewardInfo.amount = allRewardData.rewardAmount;

            // The object's own name picks the sprite, so each list object needs an image named
            // after it.
            rewardImage.sprite2D = ObjectLoader.Load("Image/Achievement/" + gameObject.name, false) as Sprite;

            // Only Character and FreeStone rewards set a background and a name key; any other type
            // leaves both as they were.
            switch (allRewardInfo.rewardType)
            {
                case CommonRewardType.Character:
                    CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(allRewardInfo.templateId);
                    Debug.Log("Image/Illustration/" + characterData.characterImage + "/all");
                    rewardBackImage.sprite2D = ObjectLoader.Load("Image/Illustration/" + characterData.characterImage + "/card", true) as Sprite;
                    // displayName is indexed by the number of the current language code.
                    rewardName.key = characterData.displayName[Locale.GetCurrentLanguageCodeint()];
                    break;
                case CommonRewardType.FreeStone:
                    rewardBackImage.sprite2D = ObjectLoader.Load("Image/Achievement/" + gameObject.name, false) as Sprite;
                    rewardName.key = "HOKUTOSTONE";
                    break;
            }

            rewardName.OnLocalize();
        }

        public void CheckCompleteState()
        {
            // Example: row A cleared and rewarded, row B cleared only, and row C not cleared give
            // a list holding just B.
            completedAchievementList = achievementElementList.Where(it => it.achievementData.isCleared && !it.achievementData.isReceivedReward).ToList();
            Debug.Log("CheckCompleteState() count : " + completedAchievementList.Count);

            if (completedAchievementList.Count > 0)
            {
                StartCoroutine(PlayBreakEffect());
            }
            else
            {
                // No cleared row is waiting, so the tutorial step is handed back to
                // TutorialCommon.
                uiRoot.tutorialCommon.FinishTutorial();
            }
        }

        public IEnumerator PlayBreakEffect()
        {
            isEffectPlaying = true;
            // Only the first waiting row is played; the next one starts when its reward popup's OK
            // calls CheckCompleteState again.
            if (completedAchievementList[0].achievementData.isCleared)
            {
                completedAchievementList[0].EnableAnimationState();
                // isPlaying turns false only after that row's reward claim succeeds.
                while (completedAchievementList[0].isPlaying)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            yield return null;
            // isEffectPlaying stays true while an effect plays, so the OnDisable cleanup runs if
            // the list is hidden mid-effect.
            isEffectPlaying = false;
        }

        private bool isReceivableAllReward
        {
            // True when every row has its reward, and also when there are no rows, since 0 equals
            // 0.
            get { return achievementElementList.Count(a => a.achievementData.isReceivedReward == true) == achievementElementList.Count ? true : false; }
        }

        public void PlayCompleteEffect()
        {
            completeImage.SetActive(true);

            // Invoke finds the method by name, so renaming PlayCompletePostEffect would break this
            // 0.25 second delay.
            Invoke("PlayCompletePostEffect", 0.25f);
        }

        public void PlayCompletePostEffect()
        {
            completeImage_PostEffect.SetActive(true);
            SoundManager.Instance.SoundEffectPlay("sound/SE_4002");
            NGUITools.AddChild(completeImage, ObjectLoader.Load("Prefabs/UI/panel/panel_ComLight01_P", false) as GameObject);
        }

        public void CreateRewardPopup()
        {
            // Parented to the list's parent rather than the list, so deactivating the list does
            // not deactivate the popup.
            rewardPopup = NGUITools.AddChild(transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/quest/RewardPopup", false) as GameObject);
            rewardPopup.GetComponent<RewardPopup>().SetRewards(RewardPopup.RewardType.AchievementReward, new RewardData[] { rewardInfo });
            // OK on the popup rechecks the list, which moves on to the next waiting row or ends
            // the step.
            rewardPopup.GetComponent<RewardPopup>().selectOK = CheckCompleteState;
        }

        public void HideLockedMessage()
        {
            // Only a Locked list changes; it becomes None so that a later CheckAchievementState
            // can run the break sequence.
            if (achievementState == AchievementState.Locked)
            {
                achievementState = AchievementState.None;
                lockedMessage.SetActive(false);
            }
        }

        private void OnDisable()
        {
            // Runs only if the list is hidden while PlayBreakEffect is still going.
            if (isEffectPlaying)
            {
                if (completedAchievementList != null)
                {
                    foreach (var element in completedAchievementList)
                    {
                        // Each waiting row sends its own reward request through
                        // StopAndDestroyEffect, which skips a row that already has a request in
                        // flight.
                        if (element.achievementData.isCleared && !element.achievementData.isReceivedReward)
                        {
                            element.StopAndDestroyEffect();
                        }
                    }
                }

                // When every row is rewarded, the list snaps to its finished look: pending delayed
                // calls are cancelled, the scale tween stops at full size, and the effects and
                // reward popup are removed.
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

                    if (achievementList_ClearEffect != null) GameObject.Destroy(achievementList_ClearEffect);
                    if (completeImage_PostEffect != null) GameObject.Destroy(completeImage_PostEffect);
                    if (rewardPopup != null) GameObject.Destroy(rewardPopup);
                }
                isEffectPlaying = false;
            }
        }
    }
}
