/*
 * Fills a campaign login-bonus view. SetData writes the start and end dates as yyyy.MM.dd and the
 * special name, and stores how many rewards the user has already received. CreateRewards then
 * clones one slot per reward into the grid, puts an item template inside each slot and stamps the
 * slots that were already received.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignBonus : MonoBehaviour, IBonusReward
{
	[SerializeField]
	private UILabel startDate;

	[SerializeField]
	private UILabel endDate;

	[SerializeField]
	private UILabel specialName;

	[SerializeField]
	private UIGrid uiGrid;

	[SerializeField]
	private GameObject slotObject;

	[SerializeField]
	private GameObject stampObject;

	[SerializeField]
	private GameObject itemTemplate;

	List<GameObject> rewardSlotList;

	int currentReceiveValue;

	public void SetData(CGetLoginBonusListResponse loginBonusList, CGetUserLoginBonus userloginBonus)
	{
		startDate.text = loginBonusList.startDate.ToString("yyyy.MM.dd");
		endDate.text = loginBonusList.endDate.ToString("yyyy.MM.dd");
		specialName.text = loginBonusList.specialName;

		currentReceiveValue = userloginBonus.receivedCount;
		CreateRewards(loginBonusList.rewards);
	}

	public void CreateRewards(RewardData[] rewardDatas)
	{
		// The templates are switched on so that their clones come out active, then switched off at
		// the end so that the originals stay hidden.
		rewardSlotList = new List<GameObject>();
		itemTemplate.SetActive(true);
		slotObject.SetActive(true);
		stampObject.SetActive(true);
		int idx = 0;

		foreach (RewardData rewardData in rewardDatas)
		{
			GameObject go = NGUITools.AddChild(uiGrid.gameObject, slotObject);
			rewardSlotList.Add(go);
			GameObject go2 = NGUITools.AddChild(go, itemTemplate);
			// Stamps mark the first receivedCount slots in order; for example, a count of 2 stamps
			// slots 0 and 1.
			if (idx < currentReceiveValue)
			{
				NGUITools.AddChild(go, stampObject);
			}

			go2.GetComponent<ItemTemplate>().SetRewardItem(rewardData);
			idx ++;
		}
		stampObject.SetActive(false);
		itemTemplate.SetActive(false);
		slotObject.SetActive(false);
		// Asks the UIGrid to lay out the new slots on its next update.
		uiGrid.repositionNow = true;
	}
}
