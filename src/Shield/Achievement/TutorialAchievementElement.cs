/*
 * One achievement row in a tutorial achievement list. Init fills its labels and frame from the
 * table row for the server's achievement id. EnableAnimationState starts the break animation and
 * sets isPlaying, which the list polls. StopAndDestroyEffect claims the reward from the server. On
 * success it reports the matching Google Play achievement, clears isPlaying, removes the effect
 * and hands the reward to the list for its popup.
 */
using GooglePlayGames;
using UniLinq;
using UnityEngine;

namespace Shield.Achievement
{
    public class TutorialAchievementElement : MonoBehaviour
    {
        [SerializeField]
        private TutorialAchievementList achievementList;
        [SerializeField]
        private UILabel title;
        [SerializeField]
        private UILabel targetScene;
        [SerializeField]
        private ItemFrameMaker frameMaker;
        [SerializeField]
        private GameObject brokenEffect;
        [SerializeField]
        private Animator breakAnimation;

        /// <summary>
        /// True while a reward request is in flight, so repeated calls send only one request.
        /// </summary>
        private bool waitResponse = false;

        public AchievementTableData achievementTableData
        {
            get;
            private set;
        }

        public AchievementData achievementData
        {
            get;
            private set;
        }

        public void Init(AchievementData achievementData)
        {
            achievementTableData = TableManager.Instance.GetDataByKey<AchievementTableData>(achievementData.achievementId);
            this.achievementData = achievementData;
            title.text = Localization.Get(achievementTableData.title);
            targetScene.text = achievementTableData.targetSceneDisplayName;
            frameMaker.SetFrame(achievementTableData);
        }

        /// <summary>
        /// Set by EnableAnimationState and cleared only after a successful reward claim;
        /// TutorialAchievementList.PlayBreakEffect waits until it is false.
        /// </summary>
        public bool isPlaying
        {
            get;
            private set;
        }

        public void EnableAnimationState()
        {
            isPlaying = true;
            breakAnimation.enabled = true;
            SoundManager.Instance.SoundEffectPlay("sound/SE_4001");
        }

        public void StopAndDestroyEffect()
        {
            // A row whose reward was already received never sends another request.
            if (!achievementData.isReceivedReward && !waitResponse)
            {
                waitResponse = true;

                Debug.Log("StopAndDestroyEffect() : " + transform.localPosition);
                CServer.Instance.Tutorial.ReceiveAchievementReward(achievementData.achievementId, delegate (CResponse r)
                {
                    // Reset on every response, so after an error a later call can retry; isPlaying
                    // then stays true.
                    waitResponse = false;

                    if (!r.isError)
                    {
                        Debug.Log("ReceiveAchievementReward()");
                        // Reported at 100 percent only when the table row has a Google id and the
                        // user is signed in to the social platform; the result is only logged.
                        if (!string.IsNullOrEmpty(achievementTableData.googleAchievementId) && UnityEngine.Social.localUser.authenticated)
                        {
                            PlayGamesPlatform.Instance.ReportProgress(achievementTableData.googleAchievementId, 100.0f, delegate (bool rr)
                            {
                                Debug.Log("Google Achievement Id : " + achievementTableData.googleAchievementId);
                                Debug.Log("Google Achievement result : " + rr);
                            });
                        }
                        achievementData.isReceivedReward = true;
                        isPlaying = false;

                        GameObject.Destroy(breakAnimation);
                        GameObject.Destroy(brokenEffect);

                        // SetRewardInfo must come before CreateRewardPopup, which reads the reward
                        // it stores.
                        achievementList.SetRewardInfo(achievementTableData);
                        achievementList.CreateRewardPopup();
                        gameObject.SetActive(false);
                    }
                });
            }

        }
    }
}
