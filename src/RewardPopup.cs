/*
 * Popup that lists rewards in a grid under a title sprite and a localized message, both picked by
 * RewardType; QuestResult opens it for first-clear and collect rewards and hooks selectOK. Both
 * SetRewards overloads set the title first. They then clone rewardItemTemplate once per non-Exp
 * reward, activating the template only while cloning so the clones start active and the template
 * itself stays hidden.
 */
using UnityEngine;

public class RewardPopup : DialogBase
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject rewardItemTemplate;

    [SerializeField]
    private UI2DSprite titleText;

    [SerializeField]
    private RecursiveLocalize message;

    [SerializeField]
    private Sprite firstClearTitleSprite;
    [SerializeField]
    private Sprite raidbossRewardTitleSprite;
    [SerializeField]
    private Sprite achievementRewardTitleSprite;
    [SerializeField]
    private Sprite collectRewardTitleSprite;

	public enum RewardType {
	    FirstClear,
	    RaidbossReward,
	    AchievementReward,
	    CollectReward,
	}

    public void SetRewards( RewardType rewardType, RewardData reward ) {
        SetRewarType( rewardType );

        // An Exp reward shows no item: the grid stays empty.
        if( reward.rewardType == CommonRewardType.Exp ) { return; }
        rewardItemTemplate.SetActive( true );
        var resultItem = NGUITools.AddChild( grid.gameObject, rewardItemTemplate ).GetComponent< ResultItem >();
	    resultItem.Init( reward, 0 );
        rewardItemTemplate.SetActive( false );
        grid.repositionNow = true;
    }

    public void SetRewards( RewardType rewardType, RewardData[] rewards ) {
        SetRewarType( rewardType );

		// A null array leaves the grid empty, showing only the title and message.
		var list = rewards ?? new RewardData[ 0 ];
		rewardItemTemplate.SetActive( true );
		foreach( var rewardData in list )
		{
			if( rewardData.rewardType == CommonRewardType.Exp ) { continue; }

			var resultItem = NGUITools.AddChild( grid.gameObject, rewardItemTemplate ).GetComponent<ResultItem>();
			resultItem.Init( rewardData );
		}
		rewardItemTemplate.SetActive( false );
		grid.repositionNow = true;
	}


    /// <summary>
    /// Sets the title sprite and the localization key of the message. A value outside the four
    /// cases keeps whatever was set before, but the title is still resized to its height.
    /// </summary>
    void SetRewarType( RewardType rewardType ) {
        switch( rewardType ) {
        case RewardType.FirstClear:
            titleText.sprite2D = firstClearTitleSprite;
            message.key = "MoveFirstRewardToGiftBox";
            break;
        case RewardType.RaidbossReward:
            titleText.sprite2D = raidbossRewardTitleSprite;
            message.key = "MoveRaidbossRewardToGiftBox";
            break;
        case RewardType.AchievementReward:
            titleText.sprite2D = achievementRewardTitleSprite;
            message.key = "MovePanelRewardToGiftBox";
            break;
        case RewardType.CollectReward:
            titleText.sprite2D = collectRewardTitleSprite;
            message.key = "CollectRewardToGiftBox";
            break;
        }
        DimensionsTool.MakeDimensionsOnHeight( titleText );
    }
}
