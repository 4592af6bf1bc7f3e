/*
 * Fills a monthly login-bonus view: both month labels show the current month number from the local
 * clock. Each reward goes into the fixed position object with the same index, and the first
 * receivedCount positions also get a stamp.
 */
using UnityEngine;

public class LoginBonus : MonoBehaviour, IBonusReward
{
	[SerializeField]
	private UILabel monthText;

	[SerializeField]
	private UILabel monthTextBackGround;

	[SerializeField]
	private GameObject[] normalPositionArray;

	[SerializeField]
	private GameObject itemTemplate;

	[SerializeField]
	private GameObject stampObject;

	int currentReceiveValue;
	public void SetData(CGetLoginBonusListResponse loginBonusList, CGetUserLoginBonus userloginBonus)
	{
		monthText.text = System.DateTime.Now.Month.ToString();
		monthTextBackGround.text = System.DateTime.Now.Month.ToString();

		currentReceiveValue = userloginBonus.receivedCount;

		CreateRewards(loginBonusList.rewards);
	}

	public void CreateRewards(RewardData[] rewardDatas)
	{
		int idx = 0;
		itemTemplate.SetActive(true);
		stampObject.SetActive(true);
		foreach (RewardData rewardData in rewardDatas)
		{
			// Reward i goes to normalPositionArray[i], so more rewards than positions throws an
			// index exception.
			GameObject go = NGUITools.AddChild(normalPositionArray[idx], itemTemplate);
			go.GetComponent<ItemTemplate>().SetRewardItem(rewardData);

			if(idx < currentReceiveValue)
			{
				NGUITools.AddChild(normalPositionArray[idx], stampObject);
			}
			idx ++;
		}
		stampObject.SetActive(false);
		itemTemplate.SetActive(false);
	}
}
