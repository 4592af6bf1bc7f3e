/*
 * Drives the gift box screen. Start marks the gift-list toggle as starting active, then asks the
 * server for the gift box; when it answers, the callback updates the quick bar count, builds the
 * gift list, requests the history and only then runs the base Start. The history response is
 * parsed into historyList, newest first, which the history tab reads when shown. Close copies the
 * received flags from the gift list and reloads the affected inventories one after another before
 * the base Close runs.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class GiftBoxScene : BaseScene
{
	public enum TabType
	{
		GiftList = 0,
		History = 1,
	}

	[SerializeField]
	private GameObject headerDescription;

	[SerializeField]
	private Shield.GiftBox.GiftList giftBox;

	[SerializeField]
	private Shield.GiftBox.GiftHistory giftHistory;

	[SerializeField]
	private UIToggle[] toggles;

	public List<ReceivedGift> historyList = new List<ReceivedGift>();

	/// <summary>
	/// Set in Close from the gift list, and cleared one at a time by RefreshInventoryInfo as each
	/// reload is requested.
	/// </summary>
	private bool receivedCharacter;
	private bool receivedAccessory;
	private bool receivedMaterialItem;

	public override void Start()
	{
		SetToggleStartingState(TabType.GiftList);
		GetGiftList();
	}

	private void SetToggleStartingState(TabType initialTab)
	{
		Debug.Log("SetToggleStartingState() : " + initialTab);
		switch (initialTab)
		{
			case TabType.GiftList:
				// Index 0 is the gift-list toggle and index 1 the history toggle, matching the
				// TabType values.
				toggles[0].startsActive = true;
				toggles[1].startsActive = false;
				break;
			case TabType.History:
				toggles[0].startsActive = false;
				toggles[1].startsActive = true;
				break;
		}
		SetHeaderDescription(initialTab);
	}

	public void SetHeaderDescription(TabType tabType)
	{
		if (tabType == TabType.GiftList)
		{
			headerDescription.GetComponent<RecursiveLocalize>().key = "GiftListHeaderDescription";
		}
		else
		{
			headerDescription.GetComponent<RecursiveLocalize>().key = "GiftHistoryHeaderDescription";
		}
		headerDescription.GetComponent<RecursiveLocalize>().OnLocalize();
	}

	private void GetGiftList()
	{
		CServer.Instance.GiftBox.GetGiftBox((response) =>
		{
			SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateUnreceivedGiftCount();
			this.giftBox.Init();
			this.giftBox.Refresh();
			GetGiftHistory();
			// base.Start runs inside the response callback, so it happens only after the gift box
			// has been loaded and built.
			base.Start();
		});
	}

	private void GetGiftHistory()
	{
		CServer.Instance.GiftBox.GetGiftHistory((response) =>
		{
			var getHistoryResult = response.json["result"];

			if (getHistoryResult.GetJsonType() != LitJson.JsonType.None)
			{
				try
				{
					historyList.Clear();
					for (int i = 0; i < getHistoryResult.Count; i++)
					{
						var receivedGift = LitJson.JsonMapper.ToObject<ReceivedGift>(getHistoryResult[i].ToJson());
						if (string.IsNullOrEmpty(receivedGift.giftId))
						{
							continue;

						}
						historyList.Add(receivedGift);
					}
					historyList = historyList.OrderByDescending(it => it.receivedDate).ToList();
				}
				catch(InvalidOperationException e)
				{
					Debug.LogError(e.ToString());
				}
			}
		});
	}

	private void RefreshInventoryInfo()
	{
		// Handles one flag per call, and each server callback calls this method again. Character,
		// accessory and item lists therefore reload in turn, and base.Close runs only once all
		// three flags are false.
		if (receivedCharacter)
		{
			receivedCharacter = false;
			CServer.Instance.Inventory.GetCharacterList((response) =>
			{
				RefreshInventoryInfo();
			});
		}
		else if (receivedAccessory)
		{
			receivedAccessory = false;
			CServer.Instance.Inventory.GetAccessoryList((response) =>
			{
				RefreshInventoryInfo();
			});
		}
		else if (receivedMaterialItem)
		{
			receivedMaterialItem = false;
			CServer.Instance.Inventory.GetItemList((response) =>
			{
				RefreshInventoryInfo();
			});
		}
		else
		{
			base.Close();
		}
	}

	public override void Close()
	{
		receivedCharacter = giftBox.receivedCharacter;
		receivedAccessory = giftBox.receivedAccessory;
		receivedMaterialItem = giftBox.receivedMaterialItem;

		RefreshInventoryInfo();
	}
}
