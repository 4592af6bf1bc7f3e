///
///인게임바
///
///스토리 / 콜로세움 / 레이드보스를 통하여서 인게임바 및 그에 대한 업데이트들 관리 클래스.
///
///
using UnityEngine;
using Shield.StoryLink.Struct;

/// <summary>
/// Sends each reward to InGameBar, gold to the gold counter and every other type to a box counter
/// chosen by rank. Only the bar for the selected game type is shown.
/// </summary>
public class InGameBarManager : MonoBehaviour
{
    public InGameBar ingamebar;
    public RaidbossBar raidbossBar;

    /// <summary>
    /// Exactly one bar is active: a raid boss game shows RaidbossBar, and every other game shows
    /// InGameBar.
    /// </summary>
    void Awake()
    {
        if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Raidboss)
        {
            ingamebar.gameObject.SetActive(false);
            raidbossBar.gameObject.SetActive(true);
        }
        else
        {
            ingamebar.gameObject.SetActive(true);
            raidbossBar.gameObject.SetActive(false);
        }
    }

    //일정 시간마다 인게임 바의 정보 업데이트 해주는 함수
    public void UpdateBar(RewardData dropitem)
    {
        // A Gold reward adds its amount to the gold counter. Any other reward type adds its amount
        // to the box counter that matches its rank.
        switch (dropitem.rewardType)
        {
            case CommonRewardType.Gold:
                UpdateGold(dropitem.amount);
                break;

            default:
                UpdateDropItem(dropitem);
                break;
        }
        // The eat effect is spawned after the counter changes, for gold and box rewards alike.
        MakeEatEffect(dropitem);
    }

    //드롭 딜레이가 잇는 몹이 죽을 경우 즉시 인게임 바에 값 업데이트 해주기 위해서 사용하는 함수
    public void SetBar(RewardData dropItem)
    {
        // Same routing as UpdateBar, but the counters are overwritten rather than added to, and no
        // eat effect is spawned.
        switch (dropItem.rewardType)
        {
            case CommonRewardType.Gold:
                SetGold(dropItem.amount);
                break;

            default:
                SetDropItem(dropItem);
                break;
        }
    }

    public void UpdateGold(int gold) { ingamebar.UpdateGold(gold); }

    public void SetGold(int gold) { ingamebar.SetGold(gold); }

    public void UpdateDropItem(RewardData dropItem) { ingamebar.UpdateBox(dropItem , dropItem.amount); }

    public void SetDropItem(RewardData dropItem) { ingamebar.SetBox(dropItem , dropItem.amount); }

    void MakeEatEffect(RewardData dropItem)
    {
        // A new effect instance is loaded and created on every call, then attached under the
        // counter it belongs to.
        var itemObject = Instantiate(ObjectLoader.Load("effect/itemdrop/Itemeat_effect")) as GameObject;
        switch (dropItem.rewardType)
        {
            case CommonRewardType.Gold:
                itemObject.transform.parent = ingamebar.gold.transform;
                break;

            default:
                // Uses the same rank-to-box mapping as InGameBar.checkBoxColor: N and R go to
                // bronze, SR and SSR to silver, UR to gold.
                switch (dropItem.rank)
                {
                    case CharacterData.CardRank.N :
                    case CharacterData.CardRank.R :
                        itemObject.transform.parent = ingamebar.bronzeBox.transform;
                        break;

                    case CharacterData.CardRank.SR :
                    case CharacterData.CardRank.SSR:
                        itemObject.transform.parent = ingamebar.silverBox.transform;
                        break;

                    case CharacterData.CardRank.UR :
                        itemObject.transform.parent = ingamebar.goldBox.transform;
                        break;
                }
                break;
        }
        // Position and scale are set after parenting, so they are relative to the chosen counter:
        // the effect sits at its centre at one tenth of unit scale.
        itemObject.transform.localPosition = Vector3.zero;
        itemObject.transform.localScale = 0.1f * Vector3.one;
        itemObject.SetActive(true);
    }
}
