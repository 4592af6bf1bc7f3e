/*
 * Loads the gift box and gift history, and claims gifts either one at a time or all at once.
 * GetGiftBox rebuilds the account's GiftBox keyed by giftId. ReceiveAllGift then looks up each
 * received id in that box to learn what to credit, so the box must be loaded first for anything to
 * be credited. ReceiveGift credits locally from the gift object the caller passes in and shows
 * dialogs for some errors. Both receive paths add amounts to local balances rather than reading
 * totals from the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using LitJson;
using Shield;
using Shield.Dialog;

namespace Shield.Network
{
    public class GiftProtocol : BaseProtocol
    {
        private static class Protocol
        {
            public const string getGiftBox = "/plugin/logicServer/gift/getGiftBox";
            public const string getGiftHistory = "/plugin/logicServer/gift/getGiftHistory";
            public const string receiveGift = "/plugin/logicServer/gift/receiveGift";
            public const string receiveAllGift = "/plugin/logicServer/gift/receiveAllGift";
        }

		public void GetGiftBox(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();
			
			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
			
			GetResponse(
				Protocol.getGiftBox,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						JsonData result = r.json["result"];
						// The box is cleared before parsing. A result with no type leaves it
						// empty, and a mapping error partway through leaves it holding only the
						// gifts mapped so far.
						AccountManager.Instance.Account.GiftBox.Clear();
						if(result.GetJsonType() != JsonType.None)
						{
							try{
							// gift
							for (int i=0; i <result.Count; i++)
							{
								JsonData data = result[i];
								
								Gift item = JsonMapper.ToObject<Gift>(data.ToJson());
								// Gifts with an empty id are skipped and never enter the box.
								if(item.giftId == string.Empty) continue;
								AccountManager.Instance.Account.GiftBox.Add(item.giftId, item);
							}
							}catch(System.InvalidOperationException e)
							{
								Debug.LogError(e.ToString());
							}
						}

						callback(r);
					}
	             	else
		            {
		            	GiftProtocol.HandleError(r.errors);
		            }
				}
			);
		}

		/// <summary>
		/// The reply is not parsed here; the callback gets the raw response, and errors go to
		/// HandleError only.
		/// </summary>
		public void GetGiftHistory(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();
			
			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
			
			GetResponse(
				Protocol.getGiftHistory,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						callback(r);
					}
					else
					{
						GiftProtocol.HandleError(r.errors);
					}
				}
				);
		}

		public void ReceiveGift(BaseGift gift, Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();
			
			// Only the id is sent. What gets credited locally is decided by the fields of the gift
			// the caller passed, not by the reply.
			wwwPost.AddField("giftId", gift.giftId);
			
			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
			
			GetResponse(
				Protocol.receiveGift,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						switch (gift.Type)
						{
							case Shield.GiftBox.GiftType.character:
								// One local item is built per unit, and each id is giftId with the
								// loop index appended. For example, giftId "ab" with amount 3
								// gives ab0, ab1 and ab2.
								for (int i = 0 ; i < gift.amount; i++)
								{
									CharacterInventoryItem item = new CharacterInventoryItem(gift.templateId);

									item.characterId = gift.giftId + i.ToString();
									AccountManager.Instance.Account.inventory.Add(item);
								}
							break;
							case Shield.GiftBox.GiftType.accessory:
								// Accessories follow the same per-unit id scheme as characters.
								for (int i = 0 ; i < gift.amount; i++)
								{
									AccessoryInventoryItem item = new AccessoryInventoryItem(gift.templateId);
									
									item.accessoryId = gift.giftId + i.ToString();
									AccountManager.Instance.Account.inventory.Add(item);
								}
							break;
							case Shield.GiftBox.GiftType.gold:
								AccountManager.Instance.Account.gold.Value += gift.amount;
							break;
							case Shield.GiftBox.GiftType.gachaPoint:
								AccountManager.Instance.Account.gachaPoint.Value += gift.amount;
							break;
							case Shield.GiftBox.GiftType.cashStone:
								AccountManager.Instance.Account.cashStone.Value += gift.amount;
							break;
							case Shield.GiftBox.GiftType.freeStone:
								AccountManager.Instance.Account.freeStone.Value += gift.amount;
							break;
							// Potion gifts pick the large, mid or small counter from PotionSize;
							// any other size adds nothing.
							case Shield.GiftBox.GiftType.APPotion:
								switch (gift.PotionSize)
								{
									case Shield.EnumSet.PotionType.LargePotion:
										AccountManager.Instance.Account.APPotion.largePotion += gift.amount;
									break;
									case Shield.EnumSet.PotionType.MidPotion:
										AccountManager.Instance.Account.APPotion.midPotion += gift.amount;
									break;
									case Shield.EnumSet.PotionType.SmallPotion:
										AccountManager.Instance.Account.APPotion.smallPotion += gift.amount;
									break;
								}
								break;
							case Shield.GiftBox.GiftType.BPPotion:
								switch (gift.PotionSize)
								{
									case Shield.EnumSet.PotionType.LargePotion:
										AccountManager.Instance.Account.BPPotion.largePotion += gift.amount;
									break;
									case Shield.EnumSet.PotionType.MidPotion:
										AccountManager.Instance.Account.BPPotion.midPotion += gift.amount;
									break;
									case Shield.EnumSet.PotionType.SmallPotion:
										AccountManager.Instance.Account.BPPotion.smallPotion += gift.amount;
									break;
								}
								break;
							// Raid points are credited only on this single-gift path, not in
							// ReceiveAllGift.
							case Shield.GiftBox.GiftType.raidPoint:
								AccountManager.Instance.Account.raidPoint.Value += gift.amount;
								break;
						}
					}
					else
					{
						// Every error code is checked, and only AlreadyFullInventory and
						// NoSuchGift open a dialog. The full-inventory text depends on the gift
						// type, and other gift types get no dialog.
						foreach (var i in r.errors) 
						{
							switch (i.code)
							{
								case "AlreadyFullInventory":
									if(gift.Type == Shield.GiftBox.GiftType.character)
									{
										new Shield.Dialog.DialogTools("InventoryFull",
						                              			"CardInventoryFull", 
						                              			DialogType.Alert);
									}
									else if(gift.Type == Shield.GiftBox.GiftType.accessory)
									{
										new Shield.Dialog.DialogTools("InventoryFull",
						                              			"AccessoryInventoryFull", 
						                              			DialogType.Alert);
									}
								break;
								case "NoSuchGift":
									new Shield.Dialog.DialogTools(
						                        string.Empty, 
						                        "NoSuchGift", 
						                        DialogType.Alert);
								break;
							}
						}
					}
					// This runs after both branches, so the callback must check r.isError itself.
					callback(r);
				}
			);
		}

		public void ReceiveAllGift(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();
			
			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
			
			GetResponse(
				Protocol.receiveAllGift,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						JsonData result = r.json.FirstArrayData("result");
						
						// gift
						JsonData gift_list = result["received"];
						// "received" lists the ids the server granted. An id not found in the
						// local GiftBox is skipped, so nothing is credited for it.
						if(gift_list.GetJsonType() != JsonType.None)
						{
							string[] gifts = JsonMapper.ToObject<string[]>(gift_list.ToJson());
							
							for (int i=0; i <gifts.Length; i++)
							{
								if(AccountManager.Instance.Account.GiftBox.ContainsKey(gifts[i]))
								{
									Debug.Log("GiftBox ContainsKey : " + gifts[i]);
									Gift g = AccountManager.Instance.Account.GiftBox[gifts[i]];
									// Only gold, gacha points, the two stone types and potions are
									// credited here. Character, accessory and raid point gifts
									// fall through with no local change, and claimed gifts are
									// left in GiftBox.
									switch (g.Type)
									{
									case Shield.GiftBox.GiftType.gold:
										AccountManager.Instance.Account.gold.Value += g.amount;
										break;
									case Shield.GiftBox.GiftType.gachaPoint:
										AccountManager.Instance.Account.gachaPoint.Value += g.amount;
										break;
									case Shield.GiftBox.GiftType.cashStone:
										AccountManager.Instance.Account.cashStone.Value += g.amount;
										break;
									case Shield.GiftBox.GiftType.freeStone:
										AccountManager.Instance.Account.freeStone.Value += g.amount;
										break;
									case Shield.GiftBox.GiftType.APPotion:
										switch (g.PotionSize)
										{
										case Shield.EnumSet.PotionType.LargePotion:
											AccountManager.Instance.Account.APPotion.largePotion += g.amount;
											break;
										case Shield.EnumSet.PotionType.MidPotion:
											AccountManager.Instance.Account.APPotion.midPotion += g.amount;
											break;
										case Shield.EnumSet.PotionType.SmallPotion:
											AccountManager.Instance.Account.APPotion.smallPotion += g.amount;
											break;
										}
										break;
									case Shield.GiftBox.GiftType.BPPotion:
										switch (g.PotionSize)
										{
										case Shield.EnumSet.PotionType.LargePotion:
											AccountManager.Instance.Account.BPPotion.largePotion += g.amount;
											break;
										case Shield.EnumSet.PotionType.MidPotion:
											AccountManager.Instance.Account.BPPotion.midPotion += g.amount;
											break;
										case Shield.EnumSet.PotionType.SmallPotion:
											AccountManager.Instance.Account.BPPotion.smallPotion += g.amount;
											break;
										}
										break;
									}
								}
							}
						}
						// Errors go to HandleError alone, and the callback is not called for them.
						callback(r);
					}
					else
					{
						GiftProtocol.HandleError(r.errors);
					}
				}
			);
		}
    }
}
