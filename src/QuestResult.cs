/*
 * Drives the quest result screen. SetData fills the EXP and gold counters and both reward grids.
 * StartAnimations then plays them and runs a coroutine that steps through the rank-up dialog, the
 * first-clear popup and the collect-reward popups, each waiting for the one before to close. The
 * confirm button stays greyed out until that chain ends, and closeResult then leaves for story
 * mode, possibly after a friend request popup. SetData must run before StartAnimations or Skip,
 * because it creates rewardItemList, which those methods and isShowing iterate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;

public class QuestResult : MonoBehaviour
{
	[SerializeField]
	private ExpResult getExp;

	[SerializeField]
	private GoldResult getGold;

	[SerializeField]
	private UIGrid clearGrid;

	/// <summary>
	/// ボスとExの報酬
	/// </summary>
	[SerializeField]
	private UIGrid getGrid;

	[SerializeField]
	private GameObject resultItemTemplate;

	[SerializeField]
	private GameObject confirmButton;

	private GameObject RankUpDialog;
	/// <summary>
	/// Items in getGrid in creation order; isShowing and Skip read their step.
	/// </summary>
	private List<ResultItem> rewardItemList;

	private int gainEXP;
	private int gainGold;

	public GameObject popupRequestFriend;

	/// <summary>
	/// Index into GameData.Instance.collectRewardData of the next collect-reward popup; it starts
	/// at 0 and only grows.
	/// </summary>
	private int collectRewardIndex;

	public void SetData(int EXP, int gold)
	{
		gainEXP = EXP;
		gainGold = gold;

		getExp.Init(EXP);
		getGold.Init(gold);

		SetCommonReward();
		SetBossAndExtraReward();

		// The button stays greyed out and untouchable until EnableConfirmButton runs at the end of
		// the reward chain.
		GameButtons.SetButtonTouchable(confirmButton, false, Color.gray);
	}

	public void StartAnimations( )
	{
		UpdateEXPAndGold();
		foreach( var item in rewardItemList )
		{
			item.StartAnimation();
		}

		StartCoroutine(WaitAnimationCoroutine());
	}


	/// <summary>
	/// Polls once per frame through each phase in turn: counters and item reveals, then the rank-up
	/// dialog, then the first-clear popup, then collect rewards.
	/// </summary>
	private IEnumerator WaitAnimationCoroutine()
	{
		while( isIncreasing || isShowing )
		{
			yield return new WaitForEndOfFrame();
		}

		if( getExp.RankUpCheck( ) )
		{
		    CreateRankUpdialog();
		    ApplyUserRank();
		}

		// A destroyed object compares equal to null in Unity, so this loop ends once the rank-up
		// dialog object is destroyed.
		while( isRankUpEnable )
		{
		    yield return new WaitForEndOfFrame();
		}

		bool firstReward = false;
		if( GameData.Instance.Server_Data.firstRewards != null )
		{
		    var firstClear = NGUITools.AddChild( gameObject, ObjectLoader.Load( "Prefabs/UI/quest/RewardPopup" ) as GameObject );
            SoundManager.Instance.SoundEffectPlay("sound/SE_4002");
		    firstClear.GetComponent< RewardPopup >().SetRewards( RewardPopup.RewardType.FirstClear, GameData.Instance.Server_Data.firstRewards );
		    // The popup's OK callback sets the captured local, which releases the wait loop below.
		    firstClear.GetComponent< RewardPopup >().selectOK = () => firstReward = true;
		}
		else
		{
		    firstReward = true;
		}

		while( ! firstReward )
		{
		    yield return new WaitForEndOfFrame();
		}

		if( GameData.Instance.collectRewardData != null && GameData.Instance.collectRewardData.Length > 0 )
		{
		    CreateCollectRewardPopup();
		}
		else
		{
		    EnableConfirmButton();
		}
	}

	/// <summary>
	/// Chains one popup per collectRewardData entry: each popup's OK opens the next, and the last
	/// one's OK enables the confirm button. With three entries, OK on popups 0 and 1 opens popups 1
	/// and 2, and OK on popup 2 enables the button.
	/// </summary>
	private void CreateCollectRewardPopup()
	{
		var popup = NGUITools.AddChild( gameObject, ObjectLoader.Load( "Prefabs/UI/quest/RewardPopup" ) as GameObject );
		popup.GetComponent<RewardPopup>().SetRewards( RewardPopup.RewardType.CollectReward, GameData.Instance.collectRewardData[ collectRewardIndex ] );
		collectRewardIndex++;
		if( GameData.Instance.collectRewardData.Length > collectRewardIndex )
		{
		    popup.GetComponent<RewardPopup>().selectOK = CreateCollectRewardPopup;
		}
		else
		{
		    popup.GetComponent<RewardPopup>().selectOK = EnableConfirmButton; // 最後の報酬の場合
		}

	}

	private void EnableConfirmButton()
	{
		GameButtons.SetButtonTouchable(confirmButton, true, Color.white);
	}

	private void SetCommonReward()
	{
		var list = GameData.Instance.Server_Data.commonRewards ?? new RewardData[ 0 ];
		foreach( var rewardData in list )
		{
			// Exp is shown by the EXP counter, so it gets no item here.
			if( rewardData.rewardType == CommonRewardType.Exp ) { continue; }

			var resultItem = NGUITools.AddChild( clearGrid.gameObject, resultItemTemplate ).GetComponent<ResultItem>();
			resultItem.Init( rewardData );
		}
		clearGrid.repositionNow = true;
	}


	/// <summary>
	/// Merges boss and extra rewards into one entry per key, summing the amounts, then shows each
	/// non-Exp entry in getGrid with a reveal delay 1.3 seconds longer than the previous item's.
	/// For example, boss Gold 100 plus extra Gold 50 gives one Gold item of 150, and three items
	/// get delays of 0, 1.3 and 2.6.
	/// </summary>
	private void SetBossAndExtraReward()
	{
		var delayTime = 0f;
		rewardItemList = new List<ResultItem>();

		var bossReward 	= GameData.Instance.Server_Data.bossRewards ?? new RewardData[ 0 ];
		var extraReward = GameData.Instance.Server_Data.extraRewards ?? new RewardData[ 0 ];

		var tmpList = new List<RewardData>();
		foreach( var r in bossReward )
		{
			tmpList.Add( r );
		}
		foreach( var r in extraReward )
		{
			tmpList.Add( r );
		}

		var dic = new Dictionary<string, RewardData>();
		// ボス討伐報酬と幻獣ドロップ報酬の中で、同じ報酬はまとめる.Gold/DiamondはrewardTypeを、それ以外はアイテムidをキーとする
		foreach( var r in tmpList )
		{
			// Gold and GachaPoint are keyed by their type name, so each merges into a single entry
			// whatever its templateId; all other rewards merge by templateId.
			if( r.rewardType == CommonRewardType.Gold || r.rewardType == CommonRewardType.GachaPoint )
			{
				if( dic.Keys.Contains( r.rewardType.ToString() ) )
				{
					var tmp = r;
					var d = dic[ r.rewardType.ToString() ];
					// The stored entry is replaced by this reward with the amounts summed, so
					// amounts of 2 and 3 give 5.
					tmp.amount = d.amount + r.amount;
					dic[ r.rewardType.ToString() ] = tmp;
				}
				else
				{
					dic.Add( r.rewardType.ToString(), r );
				}
			}
			else
			{
				if( dic.Keys.Contains( r.templateId ) )
				{
					var tmp = r;
					var d = dic[ r.templateId ];
					tmp.amount = d.amount + r.amount;
					dic[ r.templateId ] = tmp;
				}
				else
				{
					dic.Add( r.templateId, r );
				}
			}
		}

		using( var e = dic.GetEnumerator() )
		{
			while( e.MoveNext() )
			{
				var reward = e.Current;
				if( reward.Value.rewardType == CommonRewardType.Exp ) { continue; }
				var resultItem = NGUITools.AddChild( getGrid.gameObject, resultItemTemplate ).GetComponent<ResultItem>();
				resultItem.Init( reward.Value, delayTime, false );
				delayTime += 1.3f;
				rewardItemList.Add( resultItem );
			}
		}

		getGrid.repositionNow = true;

	}
	public void CreateRankUpdialog()
	{
		RankUpDialog = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/quest/Rankup") as GameObject);
        SoundManager.Instance.SoundEffectPlay("sound/SE_4002");

		var dialog = RankUpDialog.GetComponent<RankUpDialog>();
		dialog.Init( getExp.BaseRank,getExp.currentRank );
	}

	public void ApplyUserRank()
	{
	    // Both values come from the UserCapacityTableData row keyed by the new rank as a string.
	    // Max AP is that row's AP plus 10, so AP 5 gives 15.
	    AccountManager.Instance.Account.level.Value = TableManager.Instance.GetDataByKey<UserCapacityTableData>( getExp.currentRank.ToString() ).userRank;
	    var apMax = 10 + TableManager.Instance.GetDataByKey<UserCapacityTableData>( getExp.currentRank.ToString() ).AP;
	    AccountManager.Instance.Account.maxAP = apMax;  
	}


	/// <summary>
	/// Stays true until both the EXP and the gold counters report updateEnd.
	/// </summary>
	public bool isIncreasing
	{
		get
		{
			if( getExp.updateEnd == true && getGold.updateEnd == true ) { return false; }
			return true;
		}
	}

	/// <summary>
	/// True while any reward item has not reached ItemShowed; an empty list gives false.
	/// </summary>
	bool isShowing
	{
		get
		{
			foreach( var item in rewardItemList )
			{
				if( item.step != ResultItem.Step.ItemShowed )
				{
					return true;
				}
			}
			return false;
		}
	}

	bool isRankUpEnable
	{
		get
		{
			if( RankUpDialog != null)
			{
				return true;
			}
			return false;
		}
	}

	void UpdateEXPAndGold()
	{
		getExp.Update_Count( gainEXP );
		getGold.Update_Count( gainGold );
	}

	/// <summary>
	/// 結果をスキップする
	/// </summary>
	public void Skip()
	{
		// Each counter is set to its target before skip so that it ends on the final value; items
		// not yet revealed are then shown at once.
		getExp.nowPointValue = getExp.targetPointValue;
		getExp.skip();
		getGold.nowPointValue = getGold.targetPointValue;
		getGold.skip();

		foreach( var item in rewardItemList )
		{
			if( item.step != ResultItem.Step.ItemShowed )
			{
				item.ShowItem();
			}
		}
	}

	public void closeResult()
	{
	    // A stranger companion brings up the friend request while the friend list holds under 50;
	    // otherwise, or once the popup is answered (Yes sends the request first), the screen leaves
	    // for story mode.
	    if (GameData.Instance.companionInfo.isStranger && AccountManager.Instance.Account.FriendList.Count < 50 && !popupRequestFriend.activeSelf)
	    {
	        popupRequestFriend.SetActive(true);
	        var dialog = popupRequestFriend.GetComponent<DialogConfirm>();
	        dialog.selectOK = () => CServer.Instance.Friend.RequestFriend(GameData.Instance.companionInfo.userCode, r => closeResult());
	        dialog.selectNO = closeResult;
	    }
	    else
	    {
	        SceneManager.Instance.GoTo(SceneName.STORYMODE);
	        if (Configuration.Instance.EnableAssetBundle)
	        {
	            // Runs only when asset bundles are enabled; Unload(true) also frees objects
	            // already loaded from the character data bundle.
	            ObjectLoader.characterDataBundle.Unload(true);
	        }
	    }
	}
}
