/*
 * Holds the achievement data types and the component for one achievement row. AchievementData
 * carries the server's per-achievement flags. AchievementTableData is the static table row, looked
 * up by achievementId. AchievementElement shows one row, plays its break animation and claims its
 * reward from the server. On success it hands the reward back to its AchievementList, which shows
 * the popup.
 */
using UnityEngine;

namespace Shield.Achievement
{
    /// <summary>
    /// Server-side state for one achievement. isReceivedReward is also set locally once a claim
    /// succeeds.
    /// </summary>
    public class AchievementData
    {
        public string achievementId;
        public bool isCleared;
        public bool isReceivedReward;
    }

    /// <summary>
    /// One static table row. rewardType, rewardTemplateId and rewardAmount are copied into
    /// RewardData for the reward popups.
    /// </summary>
    public class AchievementTableData : IDataStruct
    {
        public string achievementId;
        public int category;
        public int index;
        public string title;
        public string targetScene;
        public string targetSceneDisplayName;
        public string rewardType;
        public string rewardTemplateId;
        public int rewardAmount;
        public string googleAchievementId;
        public string appleAchievementId;

        public override string GetKey()
        {
            return achievementId;
        }
    }

    public class AchievementElement : MonoBehaviour
    {
        [SerializeField]
        private AchievementList achievementList;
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
        /// True while a claim request is in flight. It blocks a second request for the same row.
        /// </summary>
        private bool waitResponse = false;

        public AchievementTableData achievementTableData { get; private set; }
        public AchievementData achievementData { get; private set; }

        /// <summary>
        /// Looks up the table row by the server entry's id, then fills the title through
        /// Localization and shows the target scene name as given.
        /// </summary>
        public void Init(AchievementData achievementData)
        {
            achievementTableData = TableManager.Instance.GetDataByKey<AchievementTableData>(achievementData.achievementId);
            this.achievementData = achievementData;
            title.text = Localization.Get(achievementTableData.title);
            targetScene.text = achievementTableData.targetSceneDisplayName;
            frameMaker.SetFrame(achievementTableData);
        }

        /// <summary>
        /// Set true when the break animation starts. PlayBreakEffect waits for it to turn false.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void EnableAnimationState()
        {
            isPlaying = true;
            breakAnimation.enabled = true;
            SoundManager.Instance.SoundEffectPlay("sound/SE_4001");
        }

        /// <summary>
        /// Claims this row's reward at most once at a time. Rows that are already received, or
        /// still waiting for a reply, return immediately.
        /// </summary>
        public void StopAndDestroyEffect()
        {
            if (achievementData.isReceivedReward || waitResponse)
            {
                return;
            }

            // The flag is cleared at the start of the callback whatever the result, so after a
            // failed claim the call can be made again.
            waitResponse = true;
            Debug.Log("StopAndDestroyEffect() : " + transform.localPosition);
            CServer.Instance.Tutorial.ReceiveAchievementReward(achievementData.achievementId, (r) =>
            {
                waitResponse = false;
                if (!r.isError)
                {
                    Debug.Log("ReceiveAchievementReward()");

                    achievementList.ReportAchievement(achievementTableData.googleAchievementId);

                    // On success this order matters. The row is marked received and playing stops,
                    // which releases PlayBreakEffect. The effects are removed, and the reward is
                    // stored before the popup that reads it is created. The row then hides itself.
                    achievementData.isReceivedReward = true;
                    isPlaying = false;
                    Destroy(breakAnimation);
                    Destroy(brokenEffect);
                    achievementList.SetRewardInfo(achievementTableData);
                    achievementList.CreateRewardPopup();

                    gameObject.SetActive(false);
                }
            });
        }
    }
}
