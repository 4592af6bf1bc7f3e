/*
 * Shows the unreceived gifts from the account's gift box, up to 200 rows sorted by creation date,
 * and receives one gift or all of them through the server. Each successful receipt moves the gift
 * into the scene's history list, removes it from the account gift box and removes its row from
 * itemList. It also sets a received flag for the gift's type, which GiftBoxScene reads on Close to
 * reload inventories. cellCount, prevStartRow and the scroll position are updated alongside
 * itemList for the BaseGiftBox visible-window logic.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

namespace Shield.GiftBox
{
	public class GiftList : BaseGiftBox
	{
		[SerializeField]
		private GiftBoxScene uiRoot;

		public GameObject emptyLabel;

		[SerializeField]
		private UILabel giftCountlabel;

		[SerializeField]
		private GameObject timeGachaElement;

		[SerializeField]
		private ExtButton buttonAllReceive;

		/// <summary>
		/// Read by GiftBoxScene.Close; they are only ever set to true here.
		/// </summary>
		public bool receivedCharacter;
		public bool receivedAccessory;
		public bool receivedMaterialItem;

		/// <summary>
		/// Blocks a second single-gift request until the server answers; ReceiveAllGift disables
		/// the button instead.
		/// </summary>
		private bool isReceivingGift = false;

		private void OnEnable()
		{
			uiRoot.SetHeaderDescription(GiftBoxScene.TabType.GiftList);
			if (AccountManager.Instance.Account.GiftBox.Values.Count > 0)
			{
				Refresh();
			}
			else
			{
				CheckEmpty();
			}
		}

		public void Refresh()
		{
			foreach (var gift in AccountManager.Instance.Account.GiftBox.Values)
			{
				// Stops once 200 rows exist, while the count label still shows the full gift box
				// size.
				if (itemList.Count >= 200)
				{
					break;
				}

				if (gift.Type == GiftType.character)
				{
					if (TableManager.Instance.GetDataByKey<CharacterData>(gift.templateId) == null)
					{
						continue;
					}
				}
				else if (gift.Type == GiftType.accessory)
				{
					if (TableManager.Instance.GetDataByKey<AccessoryData>(gift.templateId) == null)
					{
						continue;
					}
				}
				else if (gift.Type == GiftType.item)
				{
					if (TableManager.Instance.GetDataByKey<MaterialItemData>(gift.templateId) == null)
					{
						continue;
					}
				}

				// Rows are matched by giftId, so a refresh only adds gifts not already listed and
				// never removes rows.
				var result = itemList.Find((data) => data.GetComponent<GiftElement>().gift.giftId == gift.giftId);

				if (result == null)
				{
					result = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/GiftTemplate") as GameObject);
					result.GetComponent<GiftElement>().SetData(this, gift);

					itemList.Add(result);
					result.SetActive(itemList.Count < 8);
				}
			}

			cellCount = itemList.Count;
			giftCountlabel.text = Localization.Get("NotReceived") + " " + AccountManager.Instance.Account.GiftBox.Values.Count;
			SortItemList();
			ResetGridPosition();
		}

		private void SortItemList()
		{
			if (itemList != null && itemList.Count > 0)
			{
				// Detaching all grid children and reattaching them in sorted order makes the
				// grid's child order follow creation date, newest first.
				var tempList = grid.GetChildList();
				for (int i = 0; i < tempList.Count; i++)
				{
					tempList[i].parent = scrollView.transform;
				}

				itemList = itemList.OrderByDescending(it => it.GetComponent<GiftElement>().gift.creationDate).ToList();
				for (int i = 0; i < itemList.Count; i++)
				{
					itemList[i].transform.parent = grid.transform;
				}
				VisibleItemList(prevStartRow, prevEndRow);
				VisibleScrollBar(itemList.Count > 3);
			}
		}

		public void ReceiveGift(GameObject giftObject)
		{
			SoundManager.Instance.OKSoundPlay();
			var gift = giftObject.GetComponent<GiftElement>().gift;

			if (gift.Type == GiftType.character)
			{
				// A full inventory is detected by equality with the max count; in that case a
				// dialog opens and no request is sent.
				if (AccountManager.Instance.Account.inventory.characterInventoryMaxCount == AccountManager.Instance.Account.CharacterInventory.Count)
				{
					new Dialog.DialogTools("InventoryFull",
							"CardInventoryFull",
							Dialog.DialogType.Alert);
					return;
				}
			}
			else if (gift.Type == GiftType.accessory)
			{
				if (AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount == AccountManager.Instance.Account.AccessoryInventory.Count)
				{
					new Dialog.DialogTools("InventoryFull",
							"AccessoryInventoryFull",
							Dialog.DialogType.Alert);
					return;
				}
			}

			// This check comes after the inventory test, so a full inventory still shows its
			// dialog while a request is pending.
			if (this.isReceivingGift)
			{
				return;
			}

			this.isReceivingGift = true;

			CServer.Instance.GiftBox.ReceiveGift(gift, (response) =>
			{
				this.isReceivingGift = false;
				if (!response.isError)
				{
					// AddHistory must run before the gift box entry is removed, because it looks
					// the gift up there.
					AddHistory(gift.giftId);
					uiRoot.historyList = uiRoot.historyList.OrderByDescending(it => it.receivedDate).ToList();
					AccountManager.Instance.Account.GiftBox.Remove(gift.giftId);

					// The index is taken before removal and later decides whether the deleted row
					// was among the last three.
					int deletedItemIndex = itemList.FindIndex((data) => data.gameObject == giftObject);
					itemList.Remove(giftObject);
					cellCount--;

					DestroyImmediate(giftObject);
					giftCountlabel.text = Localization.Get("NotReceived") + " " + AccountManager.Instance.Account.GiftBox.Values.Count;
					// With 200 or more gifts left, Refresh fills the slot freed by the deleted row
					// with a gift not yet listed.
					if (AccountManager.Instance.Account.GiftBox.Values.Count >= 200)
					{
						this.Refresh();
					}
					else
					{
						CheckEmpty();
						if (cellCount < 4)
						{
							Refresh();
							ResetScrollViewPosition();
							VisibleItemList(0, 7);
						}
						else
						{
							// Example: with cellCount 20 after deletion and prevStartRow 5,
							// startRow is 12. If the deleted index was 17, which is above 19 - 3 =
							// 16, the scroll view shifts by -1 and rows 8 to 20 are made visible.
							int startRow = prevStartRow >= cellCount ? prevStartRow : cellCount - 8;
							if (deletedItemIndex > ((cellCount - 1) - 3))
							{
								AddScrollViewPositionY(-1);
								VisibleItemList(startRow - 4, startRow + 8);

							}
							else
							{
								VisibleItemList(prevStartRow - 4, prevStartRow + 8);
							}
						}

						VisibleScrollBar(itemList.Count > 3);
						ResetGridPosition();
					}

					if (gift.Type == GiftType.character)
					{
						receivedCharacter = true;
					}
					else if (gift.Type == GiftType.accessory)
					{
						receivedAccessory = true;
					}
					else if (gift.Type == GiftType.item)
					{
						receivedMaterialItem = true;
					}
				}
			});
		}

		private void CheckEmpty()
		{
			emptyLabel.SetActive(AccountManager.Instance.Account.GiftBox.Count == 0);
			ButtonisEnabled(AccountManager.Instance.Account.GiftBox.Count > 0);
		}

		private void AddHistory(string giftId)
		{
			if (!AccountManager.Instance.Account.GiftBox.ContainsKey(giftId))
			{
				Debug.Log("AddHistory : GiftBox Key not found.");
				return;
			}

			var gift = AccountManager.Instance.Account.GiftBox[giftId];
			var receivedGift = new ReceivedGift(gift);
			uiRoot.historyList.Insert(0, receivedGift);
		}

		public void ReceiveAllGift()
		{
			SoundManager.Instance.OKSoundPlay();
			// The button stays disabled until CheckEmpty in the callback re-enables it, which
			// happens when gifts remain.
			ButtonisEnabled(false);

			CServer.Instance.GiftBox.ReceiveAllGift((response) =>
			{
				if (!response.isError)
				{
					// The response lists the ids the server granted under received and those it
					// held back under unreceived; the dialog uses only their counts.
					var result = response.json.FirstArrayData("result");
					var receivedList = result["received"];
					var unreceivedList = result["unreceived"];

					int receivedGiftCount = 0;
					int unreceivedGiftCount = 0;

					if (receivedList.GetJsonType() != LitJson.JsonType.None)
					{
						string[] receivedGiftIds = LitJson.JsonMapper.ToObject<string[]>(receivedList.ToJson());
						receivedGiftCount = receivedGiftIds.Length;

						for (int i = 0; i < receivedGiftIds.Length; i++)
						{
							if (AccountManager.Instance.Account.GiftBox.ContainsKey(receivedGiftIds[i]))
							{
								if (AccountManager.Instance.Account.GiftBox[receivedGiftIds[i]].Type == GiftType.character)
								{
									receivedCharacter = true;
								}
								else if (AccountManager.Instance.Account.GiftBox[receivedGiftIds[i]].Type == GiftType.accessory)
								{
									receivedAccessory = true;
								}
								else if (AccountManager.Instance.Account.GiftBox[receivedGiftIds[i]].Type == GiftType.item)
								{
									receivedMaterialItem = true;
								}

								AddHistory(receivedGiftIds[i]);
								AccountManager.Instance.Account.GiftBox.Remove(receivedGiftIds[i]);

								// The row is destroyed before it is removed from itemList.
								// cellCount is not changed here and is reset by Refresh below.
								var deletedItem = itemList.Find((data) => data.GetComponent<GiftElement>().gift.giftId == receivedGiftIds[i]);
								if (deletedItem != null)
								{
									DestroyImmediate(deletedItem);
									itemList.Remove(deletedItem);
								}
							}
						}
					}

					if (unreceivedList.GetJsonType() != LitJson.JsonType.None)
					{
						string[] unreceivedGiftIds = LitJson.JsonMapper.ToObject<string[]>(unreceivedList.ToJson());
						unreceivedGiftCount = unreceivedGiftIds.Length;
					}

					OpenAllReceiveDialog(receivedGiftCount, unreceivedGiftCount);
				}

				// This clean-up runs whether or not the request failed: it rebuilds the rows and
				// resets the scroll view to the top.
				uiRoot.historyList = uiRoot.historyList.OrderByDescending(it => it.receivedDate).ToList();
				this.CheckEmpty();
				this.Refresh();
				this.ResetScrollViewPosition();
				this.VisibleItemList(0, 7);
				VisibleScrollBar(itemList.Count > 3);
				ResetGridPosition();
			});
		}

		private void OpenAllReceiveDialog(int receivedGiftCount, int unreceivedGiftCount)
		{
			string title = string.Empty;
			string description = string.Empty;

			// Both counts positive gives the partial-receive text. Only received gives the
			// all-received title and text, and only unreceived gives the inventory-full text. Zero
			// for both gives the nothing-to-receive text.
			if (receivedGiftCount > 0 && unreceivedGiftCount > 0)
			{
				title = string.Empty;
				description = "GiftPartialReceive";
			}
			else if (receivedGiftCount > 0 && unreceivedGiftCount == 0)
			{
				title = "GiftAllReciveTitle";
				description = "GiftAllReciveContent";
			}
			else if (receivedGiftCount == 0 && unreceivedGiftCount > 0)
			{
				title = string.Empty;
				description = "InventoryFullDescription";
			}
			else
			{
				title = string.Empty;
				description = "NoGiftToReceive";
			}

			new Dialog.DialogTools(title: title,
							context: description,
							type: Dialog.DialogType.Alert);
		}

		public void ButtonisEnabled(bool isEnabled)
		{
			Debug.Log("ButtonisEnabled : " + isEnabled);
			if (isEnabled)
			{
				GameButtons.SetButtonTouchable(buttonAllReceive, true, Color.white);
			}
			else
			{
				GameButtons.SetButtonTouchable(buttonAllReceive, false, Color.gray);
			}
		}
	}
}
