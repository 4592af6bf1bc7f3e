/*
 * Lists received gifts in the history tab, building one row per entry of the scene's historyList,
 * newest first. It uses the BaseGiftBox members for the grid, the row list and the visible-window
 * handling.
 */
using UniLinq;
using UnityEngine;

namespace Shield.GiftBox
{
	public class GiftHistory : BaseGiftBox
	{
		[SerializeField]
		private GiftBoxScene uiRoot;

		public GameObject emptyLabel;

		private int maxHistoryCount = 50;

		private void OnEnable()
		{
			uiRoot.SetHeaderDescription(GiftBoxScene.TabType.History);
			// The empty label follows historyList, which the scene fills from the server and which
			// the gift list prepends to on each receipt.
			emptyLabel.SetActive(uiRoot.historyList.Count == 0);
			if (uiRoot.historyList.Count > 0)
			{
				RefreshHistory();
			}
		}

		private void Start()
		{
			Init();
			RefreshHistory();
		}

		private void RefreshHistory()
		{
			foreach (var receivedGift in uiRoot.historyList)
			{
				if (itemList.Count > this.maxHistoryCount)
				{
					break;
				}

				// Gifts whose template is missing from the matching data table are skipped; gifts
				// of any other type pass unchecked.
				if (receivedGift.Type == GiftType.character)
				{
					if (TableManager.Instance.GetDataByKey<CharacterData>(receivedGift.templateId) == null)
					{
						continue;
					}
				}
				else if (receivedGift.Type == GiftType.accessory)
				{
					if (TableManager.Instance.GetDataByKey<AccessoryData>(receivedGift.templateId) == null)
					{
						continue;
					}
				}
				else if (receivedGift.Type == GiftType.item)
				{
					if (TableManager.Instance.GetDataByKey<MaterialItemData>(receivedGift.templateId) == null)
					{
						continue;
					}
				}

				// Existing rows are matched by giftId, so running this again adds only entries not
				// yet shown.
				var result = itemList.Find((data) => data.GetComponent<GiftElement>().receivedGift.giftId == receivedGift.giftId);

				if (result == null)
				{
					result = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/HistoryTemplate") as GameObject);
					result.GetComponent<GiftElement>().Init(receivedGift);

					itemList.Add(result);
					// Only the first seven rows start active; later visibility is left to
					// VisibleItemList.
					result.SetActive(itemList.Count < 8);
				}
			}

			cellCount = itemList.Count;
			SortItemList();
			ResetGridPosition();
		}

		private void SortItemList()
		{
			if (itemList != null && itemList.Count > 0)
			{
				// Children are moved to the scroll view and then re-added to the grid in sorted
				// order, so the grid's child order follows receivedDate.
				var tempList = grid.GetChildList();
				for (int i = 0; i < tempList.Count; i++)
				{
					tempList[i].parent = scrollView.transform;
				}

				itemList = itemList.OrderByDescending(it => it.GetComponent<GiftElement>().receivedGift.receivedDate).ToList();
				for (int i = 0; i < itemList.Count; i++)
				{
					itemList[i].transform.parent = grid.transform;
				}
				VisibleItemList(prevStartRow, prevEndRow);
				VisibleScrollBar(itemList.Count > 3);
			}
		}
	}
}
