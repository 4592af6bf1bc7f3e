/*
 * Sends four kinds of draw requests, each with an access token and an otherwise empty body. On
 * success the premium and eleven-draw handlers copy the returned free and cash stone totals onto
 * the account and add any returned characters to the inventory. The normal draw sets the gacha
 * point total and adds the returned characters. The time draw sets the next draw time from the
 * local clock and adds one character. Errors go to HandleError and the callback is not called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using LitJson;
using Shield;

namespace Shield.Network
{
    public class GachaProtocol : BaseProtocol
    {
        private static class Protocol
        {
            public const string premiumGacha = "/plugin/logicServer/gacha/premiumGacha";
            public const string elevenPremiumGacha = "/plugin/logicServer/gacha/elevenPremiumGacha";
            public const string normalGacha = "/plugin/logicServer/gacha/normalGacha";
            public const string timeGacha = "/plugin/logicServer/gacha/timeGacha";
        }

        public void PremiumGacha(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();

			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);

			GetResponse(
				Protocol.premiumGacha,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						JsonData result = r.json.FirstArrayData("result");

                        // The balances are overwritten with the server's totals, not adjusted
                        // locally. The (int) cast throws if a value is not a JSON int, and nothing
                        // catches it here.
                        AccountManager.Instance.Account.freeStone.Value = (int)result["freeStone"];
                        AccountManager.Instance.Account.cashStone.Value = (int)result["cashStone"];

						// get character
						if(jsonContainsKey(result, "inventory"))
						{
							JsonData characterInventory = result["inventory"];
							// ToObject maps the whole array before the loop runs, so a mapping
							// failure adds no item at all and is only logged.
							if(characterInventory.GetJsonType() != JsonType.None)
							{
								try{
								CharacterInventoryItem[] itemslist = JsonMapper.ToObject<CharacterInventoryItem[]>(characterInventory.ToJson());
								foreach (CharacterInventoryItem item in itemslist)
								{
									AccountManager.Instance.Account.inventory.Add(item);
								}
								}catch(System.InvalidOperationException e)
								{
									Debug.LogError(e.ToString());
								}
							}
						}

						callback(r);
					}
	             	else
		            {
		            	GachaProtocol.HandleError(r.errors);
		            }
				}
			);
		}

		/// <summary>
		/// This follows the same flow as PremiumGacha against the eleven-draw endpoint, including
		/// overwriting both stone totals.
		/// </summary>
		public void ElevenPremiumGacha(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
            WWWPost wwwPost = new WWWPost();
            Dictionary<string, string> reqhead = new Dictionary<string, string>();

			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);

			GetResponse(
				Protocol.elevenPremiumGacha,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						JsonData result = r.json.FirstArrayData("result");

                        AccountManager.Instance.Account.freeStone.Value = (int)result["freeStone"];
                        AccountManager.Instance.Account.cashStone.Value = (int)result["cashStone"];

						// get inventory data
						if(jsonContainsKey(result, "inventory"))
						{
							JsonData characterInventory = result["inventory"];
							if(characterInventory.GetJsonType() != JsonType.None)
							{
								try{
								CharacterInventoryItem[] itemslist = JsonMapper.ToObject<CharacterInventoryItem[]>(characterInventory.ToJson());
								foreach (CharacterInventoryItem item in itemslist)
								{
									AccountManager.Instance.Account.inventory.Add(item);
								}
								}catch(System.InvalidOperationException e)
								{
									Debug.LogError(e.ToString());
								}
							}
						}

						callback(r);
					}
	             	else
		            {
		            	GachaProtocol.HandleError(r.errors);
		            }
				}
			);
		}
		
		public void NormalGacha(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
            WWWPost wwwPost = new WWWPost();
            Dictionary<string, string> reqhead = new Dictionary<string, string>();

			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);

			GetResponse(
				Protocol.normalGacha,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						JsonData result = r.json.FirstArrayData("result");

                        // This draw updates gachaPoint instead of the stone balances.
                        AccountManager.Instance.Account.gachaPoint.Value = (int)result["gachaPoint"];
						
						// Unlike the premium draws, "characters" is read without a key check.
						// LitJson's string indexer throws when the key is missing, which would
						// skip the callback.
						JsonData characterInventory = result["characters"];
						if(characterInventory.GetJsonType() != JsonType.None)
						{
							try{
							CharacterInventoryItem[] itemslist = JsonMapper.ToObject<CharacterInventoryItem[]>(characterInventory.ToJson());
							foreach (CharacterInventoryItem item in itemslist)
							{
								AccountManager.Instance.Account.inventory.Add(item);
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
		            	GachaProtocol.HandleError(r.errors);
		            }
				}
			);
		}

		public void TimeGacha(Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();
			
			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
			
			GetResponse(
				Protocol.timeGacha,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					if (!r.isError)
					{
						JsonData result = r.json.FirstArrayData("result");

						// The next draw time comes from the device clock plus the configured
						// interval, not from the reply. For example, an interval of 30 at 10:00
						// gives 10:30.
						AccountManager.Instance.Account.expectedNextTimeGachaDate.Value = DateTime.Now.AddMinutes(Configuration.Instance.CommonConfig.defaultTimeGachaIntervalInMinutes);

						// get character 
						JsonData characterInventory = result["character"];
						
						// Exactly one character is mapped from "character". There is no try block,
						// so a mapping error leaves the handler before the item is added or the
						// callback runs.
						CharacterInventoryItem item = JsonMapper.ToObject<CharacterInventoryItem>(characterInventory.ToJson());
						AccountManager.Instance.Account.inventory.Add(item);

						callback(r);
					}
					else
					{
						GachaProtocol.HandleError(r.errors);
					}
				}
				);
		}
    }
}
