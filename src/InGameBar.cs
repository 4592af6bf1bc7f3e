///
///인게임바 
///
/// 스토리 / 콜로세움 / 레이드보스 씬을 포함해서 인게임바 내부에서 각 드랍박스 별 카운트를 표시해주는 클래스
///

using UnityEngine;
using Shield;

public class InGameBar : MonoBehaviour
{
	//골드, 상자 등 카운팅 값 리밋
    private const int maxGoldValue = 1000000;
    /// <summary>
    /// Counters are kept below these limits: when a sum would reach a limit, the display is pinned
    /// to the limit minus one, so gold shows at most 999999 and each box shows at most 99.
    /// </summary>
    private const int maxCardValue = 100;

	/// <summary>
	/// checkBoxColor never returns None, and getColorBox returns null for it because no case
	/// matches.
	/// </summary>
	public enum BoxColor
	{
		None,
		Gold,
		Silver,
		Bronze
	}

	public DynamicNumbering gold;
	public DynamicNumbering goldBox;
	public DynamicNumbering silverBox;
	public DynamicNumbering bronzeBox;

    public void UpdateGold(int gold)
    {
        // Example: the counter is at 999990 and 20 is added, giving 1000010, which is not below
        // the limit, so Current_Number is set straight to 999999 and the animated Update_Count is
        // skipped.
        if (this.gold.Current_Number + gold < maxGoldValue)
            this.gold.Update_Count(gold);
        else
            this.gold.Current_Number = maxGoldValue - 1;
    }

    public void SetGold(int gold)
    {
        // Replaces the shown gold with an absolute value instead of adding to it.
        if (gold < maxGoldValue)
            this.gold.SetNumberNoDororo(gold);
        else
            this.gold.Current_Number = maxGoldValue - 1;
    }

    DynamicNumbering getColorBox(BoxColor boxcolor)
    {
        //인게임 바에서 사용한 상자 컬러에 맞게 뽑기 박스 해당 값에 업데이트 쳐준다.
		DynamicNumbering gachaBox = null;
        switch (boxcolor)
        {
            case BoxColor.Gold:
				gachaBox = goldBox;
                break;

            case BoxColor.Silver:
				gachaBox = silverBox;
                break;

            case BoxColor.Bronze:
			gachaBox = bronzeBox;
                break;
        }
		return gachaBox;
    }

    BoxColor checkBoxColor(RewardData dropItem)
    {
        // Ranks N and R map to bronze, SR and SSR to silver, and UR to gold. Any other rank keeps
        // this bronze default.
        var boxcolor = BoxColor.Bronze;

        switch (dropItem.rank)
        {
            case CharacterData.CardRank.N :
            case CharacterData.CardRank.R :
                boxcolor = BoxColor.Bronze;
                break;

            case CharacterData.CardRank.SR :
            case CharacterData.CardRank.SSR:
                boxcolor = BoxColor.Silver;
                break;

            case CharacterData.CardRank.UR :
                boxcolor = BoxColor.Gold;
                break;
        }
        return boxcolor;
    }

    public void UpdateBox(RewardData dropItem,int card)
    {
        BoxColor boxcolor = checkBoxColor(dropItem);
        
        //가샤포인트나 이벤트 포인트 드롭박스일 경우에는 갯수를 1로 고정하여 준다.
        if(dropItem.rewardType == CommonRewardType.GachaPoint || dropItem.rewardType == CommonRewardType.eventPoint)
            card = 1;
        
        // By this point the count added for gacha or event points has already been forced to 1,
        // whatever the reward amount.
        DynamicNumbering box = getColorBox(boxcolor);
        // Example: the box shows 95 and 10 arrive; 105 is not below 100, so the box is pinned at
        // 99.
        if (box.Current_Number + card < maxCardValue)
            box.Update_Count(card);
        else
            box.Current_Number = maxCardValue - 1;
    }
    
	//드롭딜레이가 있는 아이템을 정산하기 위해서 새 메서드 생성
    public void SetBox(RewardData dropItem,int card)
    {
        BoxColor boxcolor = checkBoxColor(dropItem);
        
        DynamicNumbering box = getColorBox(boxcolor);
        // Sets an absolute count, and unlike UpdateBox it does not force gacha or event point
        // rewards to 1.
        if (card < maxCardValue)
            box.SetNumberNoDororo(card);
        else
            box.Current_Number = maxCardValue - 1;
    }
}
