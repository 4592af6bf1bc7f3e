/*
 * Client calls for the story endpoints. Each public method builds a WWWPost form and an empty
 * header dictionary and lets CompleteRequest fill them. It then hands a path from the nested
 * Protocol table to GetResponse, with a lambda that reads the "result" JSON. On success the lambda
 * maps that JSON with LitJson, sometimes writes values into AccountManager or GameData, and
 * invokes the caller's callback. On error it usually only calls HandleError, so the callback does
 * not fire. StartMission and EndMission choose their path from the QuestState and keep their
 * mapped results in the Missioninfo and EndMissioninfo fields for other code to read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using System.Globalization;

namespace Shield.Network {
	/// <summary>
	/// ストーリー関連のプロトコルを保持するクラス
	/// </summary>
	public class StoryProtocol : BaseProtocol {
		/// <summary>
		/// API名
		/// </summary>
		static class Protocol {
			/// <summary>
			/// Paths are relative, and each quest state has a matching start and end pair that
			/// StartMission and EndMission choose from by QuestState.
			/// </summary>
			public const string getQuestList = "/plugin/logicServer/story/getQuestList";
			public const string getEventOpenList = "/plugin/logicServer/story/getEventOpenList";
			public const string getNextEventPointReward = "/plugin/logicServer/story/getNextEventPointReward";
			public const string startMission = "/plugin/logicServer/story/startMission";
			public const string startCollectMission = "/plugin/logicServer/story/startCollectMission";
			public const string startWeeklyMission = "/plugin/logicServer/story/startWeeklyMission";
            public const string startAnotherMission = "/plugin/logicServer/story/startAnotherMission";
            public const string startTimeMission = "/plugin/logicServer/story/startTimeMission";
            public const string startLimitedMission = "/plugin/logicServer/story/startLimitedMission";
            public const string endMission = "/plugin/logicServer/story/endMission";
			public const string endCollectMission = "/plugin/logicServer/story/endCollectMission";
			public const string endWeeklyMission = "/plugin/logicServer/story/endWeeklyMission";
            public const string endAnotherMission = "/plugin/logicServer/story/endAnotherMission";
            public const string endTimeMission = "/plugin/logicServer/story/endTimeMission";
            public const string endLimitedMission = "/plugin/logicServer/story/endLimitedMission";
            public const string continueMission = "/plugin/logicServer/story/continueMission";
		}
		
		/// <summary>
		/// 開始ミッション
		/// </summary>
		public CStartMission Missioninfo	= null;
		
		/// <summary>
		/// 終了ミッション
		/// </summary>
		public CEndMission EndMissioninfo = null;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StoryProtocol(){
			
		}
		
		/// <summary>
		/// クエスト取得
		/// </summary>
		/// <param name='callback'>
		/// 結果コールバック
		/// </param>
		public void GetQuestList (Action<CResponse> callback){
			// res is handed to GetResponse, but the callback receives a new object mapped from the
			// first "result" element, on which CopyResponse is called with the raw response r.
			GetQuestListResponse res = new GetQuestListResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			// Every story call passes the same CompleteRequest flags, after its fields are added
			// and before GetResponse.
			CompleteRequest(headings, post.Post, true, false, true, true);
			GetResponse(Protocol.getQuestList, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						JsonData result = r.json.FirstArrayData("result");
						GetQuestListResponse getQuestListResponse = JsonMapper.ToObject<GetQuestListResponse>(result.ToJson());
						getQuestListResponse.CopyResponse(r);
						callback(getQuestListResponse);
					} else {
						// On error only HandleError runs, so callback is not invoked and the
						// caller gets no reply.
						HandleError(r.errors);
					}
				});
		}

		/// <summary>
		/// 次回のイベントポイント報酬情報を取得
		/// </summary>
		/// <param name='callback'>
		/// 結果コールバック
		/// </param>
		public void GetNextEventPointReward (Action<CResponse> callback){
			GetNextEventPointReward res = new GetNextEventPointReward();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getNextEventPointReward, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						JsonData result = r.json.FirstArrayData("result");
						// The mapped object goes to the callback as it is; unlike GetQuestList,
						// CopyResponse is not called on it.
						GetNextEventPointReward getNextEventPointReward = JsonMapper.ToObject<GetNextEventPointReward>(result.ToJson());
						callback(getNextEventPointReward);
					} else {
						HandleError(r.errors);
					}
				});
		}

		/// <summary>
		/// イベント開催情報取得
		/// </summary>
		/// <param name='callback'>
		/// 結果コールバック
		/// </param>
		public void GetEventOpenList (Action<CResponse[]> callback){
			GetEventOpenListResponse res = new GetEventOpenListResponse();
			WWWPost post = new WWWPost();
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getEventOpenList, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {
						// Takes "result" as a whole rather than its first array element, and reads
						// it as an array of events.
						JsonData result = r.json["result"];
						GetEventOpenListResponse[] questInfos;
						// A result of JSON type None goes to the else branch, which returns only
						// the weekly entry; anything else is read as an array.
						if ((int)result.GetJsonType() != (int)JsonType.None) {
							try {
								// One extra slot is reserved for a client-built weekly entry: for
								// 3 server events the array has length 4, indexes 0 to 2 hold the
								// mapped events and index 3 holds the weekly one.
								questInfos = new GetEventOpenListResponse[result.Count + 1];
								for (int i=0; i<result.Count; i++) {
									JsonData questInfoData = result[i];
									questInfos[i] = JsonMapper.ToObject<GetEventOpenListResponse>(questInfoData.ToJson());
								}
								questInfos[result.Count] = new GetEventOpenListResponse();
								questInfos[result.Count].eventType = "weekly";
                                // Today's local date is formatted as yyyy-MM-dd, a fixed time is
                                // appended and the string is parsed back; the quoted 'Z' is
                                // matched as a literal, so the value is today at 00:00:00 (or
                                // 23:59:00 for endDate) with no time-zone shift.
                                questInfos[result.Count].startDate = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "T00:00:00.000Z", "yyyy-MM-dd'T'HH:mm:ss.FFF'Z'", System.Globalization.CultureInfo.InvariantCulture);
                                questInfos[result.Count].endDate = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "T23:59:00.000Z", "yyyy-MM-dd'T'HH:mm:ss.FFF'Z'", System.Globalization.CultureInfo.InvariantCulture);
								// The weekly entry always starts at the fixed quest position part
								// 9, chapter 1, stage 1.
								questInfos[result.Count].startQuest = new GetEventOpenListResponse.QuestInfo();
								questInfos[result.Count].startQuest.part = 9;
								questInfos[result.Count].startQuest.chapter = 1;
								questInfos[result.Count].startQuest.stage = 1;
								callback(questInfos);
							} catch (System.InvalidOperationException e) {
								Debug.LogError(e.ToString());
								callback(null);
							}
						} else {
							// With no event data the array holds only the weekly entry, built with
							// the same values as in the branch above.
							questInfos = new GetEventOpenListResponse[1];
							questInfos[0] = new GetEventOpenListResponse();
							questInfos[0].eventType = "weekly";
							questInfos[0].startDate = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "T00:00:00.000Z", "yyyy-MM-dd'T'HH:mm:ss.fff'Z'", System.Globalization.CultureInfo.InvariantCulture);
							questInfos[0].endDate = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "T23:59:00.000Z", "yyyy-MM-dd'T'HH:mm:ss.fff'Z'", System.Globalization.CultureInfo.InvariantCulture);
							questInfos[0].startQuest = new GetEventOpenListResponse.QuestInfo();
							questInfos[0].startQuest.part = 9;
							questInfos[0].startQuest.chapter = 1;
							questInfos[0].startQuest.stage = 1;
							callback(questInfos);
						}
					} else {
						HandleError(r.errors);
					}
				});
		}

        /// <summary>
        /// ミッション開始リクエスト(共通から呼ばれる)
        /// </summary>
        /// <param name='questId'>
        /// クエストID
        /// </param>
        /// <param name='helperId'>
        /// ヘルパーID
        /// </param>
        /// <param name='difficulty'>
        /// 難易度
        /// </param>
		/// <param name='deckIndex'>
		/// デッキ位置
		/// </param>
        /// <param name='callback'>
        /// 結果コールバック
        /// </param>
        public void StartMission(string questId, string helperId, int difficulty, int deckIndex, QuestState questState, Action<CResponse> callback)
        {
            CStartMission res = new CStartMission();
            WWWPost post = new WWWPost();

            Dictionary<string, string> headings = new Dictionary<string, string>();

            post.AddField("questId", questId);

            post.AddField("helperId", helperId);

            post.AddField("difficulty", difficulty);
			post.AddField("deckIndex", deckIndex);

            CompleteRequest(headings, post.Post, true, false, true, true);

			// QuestState.story and any state not listed below both use the plain startMission
			// path.
			string url = null;
			switch (questState) {
			case QuestState.story:
				url = Protocol.startMission;
				break;
			case QuestState.collect:
				url = Protocol.startCollectMission;
				break;
			case QuestState.weekly:
				url = Protocol.startWeeklyMission;
				break;
            case QuestState.another:
                url = Protocol.startAnotherMission;
                break;
            case QuestState.time:
                url = Protocol.startTimeMission;
                break;
            case QuestState.limited:
                url = Protocol.startLimitedMission;
                break;
            default:
				url = Protocol.startMission;
				break;
			}

            GetResponse(url, headings,
                post.Post, res,
                (r) =>
                {
	                if (!r.isError) {
                        JsonData result = r.json.FirstArrayData("result");
                        // The account's AP and full-AP time are updated from the result before
                        // Missioninfo is built, so the callback already sees the new values.
                        AccountManager.Instance.Account.AP.SetValueAndForceNotify((int)result["AP"]);
	            		AccountManager.Instance.Account.maxAPExpectedDate.SetValueAndForceNotify(Convert.ToDateTime(result["maxAPExpectedDate"].ToString()));
	            		
                        // Missioninfo keeps the latest successful start for other code;
                        // CopyResponse here is given the res object that was passed to
                        // GetResponse, not r.
                        Missioninfo = JsonMapper.ToObject<CStartMission>(result.ToJson());
                        Missioninfo.CopyResponse(res);
                        callback(Missioninfo);
	                } else {
	                    HandleError(r.errors);
	                    // The callers handle a refused start too (APNotEnough, the start button).
	                    callback(r);
	                }
                });
        }

        /// <summary>
        /// ミッション終了リクエスト
        /// </summary>
        /// <param name='missionId'>
        /// ミッションID
        /// </param>
        /// <param name='Success'>
        /// 勝敗
        /// </param>
        /// <param name='callback'>
        /// 結果コールバック
        /// </param>
		public void EndMission (string missionId, bool Success, QuestState questState, Action<CResponse> callback){
			

			CEndMission res = new CEndMission();
			WWWPost post = new WWWPost();
			
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("missionId", missionId);
			// The outcome is sent as the string "true" or "false".
			if (Success) {
				post.AddField("success", "true");
			} else {
				post.AddField("success", "false");
			}
			CompleteRequest(headings, post.Post, true, false, true, true);

			// The missionId "fakeserver" skips the QuestState switch and takes the else branch
			// below.
			if(missionId!="fakeserver"){

				string url = null;
				switch (questState) {
				case QuestState.story:
					url = Protocol.endMission;
					break;
				case QuestState.collect:
					url = Protocol.endCollectMission;
					break;
				case QuestState.weekly:
					url = Protocol.endWeeklyMission;
					break;
                case QuestState.another:
                    url = Protocol.endAnotherMission;
                    break;
                case QuestState.time:
                    url = Protocol.endTimeMission;
                    break;
                case QuestState.limited:
                    url = Protocol.endLimitedMission;
                    break;
                default:
					url = Protocol.endMission;
					break;
				}

                GetResponse(url, headings,
                    post.Post, res,
					(r) => {
						if (!r.isError) {
							// Only a successful clear reads the result; a failed run yields a new
							// empty CEndMission, which also replaces EndMissioninfo.
							if(Success){
								JsonData result = r.json.FirstArrayData("result");
								JsonData user = result["user"];
								// Collect rewards are refreshed only for collect quests whose user
								// object has a collectReward key; in every other case
								// GameData.collectRewardData keeps whatever it held before.
								if (questState == QuestState.collect && jsonContainsKey(user, "collectReward")) {
									JsonData jsonDatas = user["collectReward"];
									// A collectReward of JSON type None sets the rewards to null;
									// otherwise each element is mapped in order, so 2 elements
									// give an array of length 2.
									if ((int)jsonDatas.GetJsonType() != (int)JsonType.None) {
										GameData.Instance.collectRewardData = new RewardData[jsonDatas.Count];
										for (int i=0; i<jsonDatas.Count; i++) {
											JsonData jsonData = jsonDatas[i];
											GameData.Instance.collectRewardData[i] = JsonMapper.ToObject<RewardData>(jsonData.ToJson());
										}
									} else {
										GameData.Instance.collectRewardData = null;
									}
								}
								EndMissioninfo = JsonMapper.ToObject<CEndMission>(result.ToJson());
								EndMissioninfo.CopyResponse(res);
								callback(EndMissioninfo);
							} else {
								EndMissioninfo = new CEndMission();
								callback(EndMissioninfo);
							}
						} else {
							// On error the callback is not called.
							HandleError(r.errors);
						}
					});
			} else {
                // The fake path always posts to the story endMission path with isFakeCommunication
                // set, ignores QuestState and Success, always maps the result and does no
                // collect-reward handling.
                GetResponse(Protocol.endMission, headings,
                    post.Post, res,
					(r) => {
						if (!r.isError) {
							JsonData result = r.json.FirstArrayData("result");
							EndMissioninfo = JsonMapper.ToObject<CEndMission>(result.ToJson());
							EndMissioninfo.CopyResponse(res);
							callback(EndMissioninfo);
						} else {
							HandleError(r.errors);
						}
					}, isFakeCommunication: true);
			}
		}

		/// <summary>
		/// ミッション 継続(Continue)リクエスト
		/// </summary>
		/// <param name="missionId">Mission identifier.</param>
		/// <param name="callback">Callback.</param>
		public void ContinueMission (string missionId, Action<CResponse> callback){
			// A plain CResponse is used, and on success the callback receives the raw response r
			// rather than a mapped type.
			CResponse res = new CResponse();
			WWWPost post = new WWWPost();
			
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("missionId", missionId);
			
			CompleteRequest(headings, post.Post, true, false, true, true);

            GetResponse(Protocol.continueMission, headings,
                post.Post, res,
				(r) => {
					if (!r.isError) {

						JsonData result = r.json.FirstArrayData("result");

						// Each stone balance is updated only when the result carries its key, so a
						// result with only one of the two keys leaves the other balance unchanged.
						if(jsonContainsKey(result, "cashStone")) {
							AccountManager.Instance.Account.cashStone.Value = (int)result["cashStone"];
						}
						if(jsonContainsKey(result, "freeStone")) {
							AccountManager.Instance.Account.freeStone.Value = (int)result["freeStone"];
						}
						callback(r);
					} else {
						HandleError(r.errors);
					}
				});
		}
	}
}
