/*
 * Tutorial progress and achievement calls. Each method builds a form and completes it with the
 * same CompleteRequest flags. It then posts the form through GetResponse and passes the raw
 * response r to the callback on success, while an error only reaches HandleError. Two methods also
 * fold the result into the account: TutorialGacha adds the drawn characters to the inventory, and
 * ReceiveAchievementReward adds the reward to the gift box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

namespace Shield.Network {
	public class TutorialProtocol : BaseProtocol {
		
		/// <summary>
		/// API名
		/// </summary>
		static class Protocol {
			/// <summary>
			/// Paths are relative to the server, and each one is used by exactly one method below.
			/// </summary>
			public const string getTutorialProgress = "/plugin/logicServer/tutorial/getTutorialProgress";
			public const string saveTutorialProgress = "/plugin/logicServer/tutorial/saveTutorialProgress";
			public const string tutorialGacha = "/plugin/logicServer/tutorial/tutorialGacha";
			public const string getAchievementList = "/plugin/logicServer/tutorial/getAchievementList";
			public const string increaseAchievementProperty = "/plugin/logicServer/tutorial/increaseAchievementProperty";
			public const string receiveAchievementReward = "/plugin/logicServer/tutorial/receiveAchievementReward";
			
		}

		public TutorialProtocol() {

		}

		
		public void GetTutorialProgress (Action<CResponse> callback){
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getTutorialProgress, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}

		/// <summary>
		/// progress is sent as an integer field; nothing is stored locally, and the callback gets
		/// the raw response.
		/// </summary>
		public void SaveTutorialProgress (int progress, Action<CResponse> callback){
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("progress", progress);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.saveTutorialProgress, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}
		
		public void TutorialGacha (Action<CResponse> callback){
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();

			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.tutorialGacha, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						JsonData result = r.json.FirstArrayData("result");
						// Nothing is added when result has JSON type None, but the callback still
						// gets r.
						if ((int)result.GetJsonType() != (int)JsonType.None) {
							try {
								// result is mapped as an array of CharacterInventoryItem, and each
								// item is appended to the account inventory in order.
								CharacterInventoryItem[] characterInventoryItems = JsonMapper.ToObject<CharacterInventoryItem[]>(result.ToJson());
								foreach (CharacterInventoryItem characterInventoryItem in characterInventoryItems) {
									AccountManager.Instance.Account.inventory.Add(characterInventoryItem);
								}

							} catch (System.InvalidOperationException e) {
								// A failure of this type is only logged, and the callback below
								// still runs.
								Debug.LogError(e.ToString());
							}
						}
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}

		public void GetAchievementList (Action<CResponse> callback){
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getAchievementList, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}

		/// <summary>
		/// Sends the property name and the amount to add to it.
		/// </summary>
		public void IncreaseAchievementProperty (string propertyName, int addedValue, Action<CResponse> callback){
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("propertyName", propertyName);
			post.AddField("addedValue", addedValue);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.increaseAchievementProperty, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}

		public void ReceiveAchievementReward (string achievementId, Action<CResponse> callback){
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("achievementId", achievementId);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.receiveAchievementReward, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						JsonData result = r.json.FirstArrayData("result");
						if ((int)result.GetJsonType() != (int)JsonType.None) {
							try {
								Gift gift = JsonMapper.ToObject<Gift>(result.ToJson());
								// A gift is stored only if it has a non-empty giftId that is not
								// already in GiftBox, so a repeated reward with the same id is
								// skipped.
								if(!string.IsNullOrEmpty(gift.giftId) && !AccountManager.Instance.Account.GiftBox.ContainsKey(gift.giftId))
									AccountManager.Instance.Account.GiftBox.Add(gift.giftId, gift);

							} catch (System.InvalidOperationException e) {
								Debug.LogError(e.ToString());
							}
						}
						// The callback gets r whether or not a gift was stored.
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}
	}
}
