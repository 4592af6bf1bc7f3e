/*
 * Account-level calls covering SNS linking, device hand-over, user data, stamina, recharges and
 * nickname. Each method fills a WWWPost form, runs CompleteRequest and posts through GetResponse.
 * On success it copies fields from the first "result" element into AccountManager.Instance.Account
 * or the saved login state, then calls back. Most methods call back only on success and leave
 * errors to HandleError. GetDeviceChangeKey and DeviceChange call back in both cases, so their
 * callers must check isError.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

namespace Shield.Network {
    public class UserProtocol : BaseProtocol
    {

        /// <summary>
        /// API名
        /// </summary>
        static class Protocol
        {
            /// <summary>
            /// Paths are relative; the changeNickName constant maps to the path spelled
            /// changeNickname.
            /// </summary>
            public const string associateSNS = "/plugin/logicServer/user/associateSNS";
            public const string dissociateSNS = "/plugin/logicServer/user/dissociateSNS";
            public const string getGoogleId = "/plugin/logicServer/user/getGoogleId";
            public const string getGameCenterId = "/plugin/logicServer/user/getGameCenterId";
            public const string getDeviceChangeKey = "/plugin/logicServer/user/getDeviceChangeKey";
            public const string deviceChange = "/plugin/logicServer/user/deviceChange";
            public const string getUserData = "/plugin/logicServer/user/getUserData";
            public const string getUserStamina = "/plugin/logicServer/user/getUserStamina";
            public const string chargeAP = "/plugin/logicServer/user/chargeAP";
            public const string chargeBP = "/plugin/logicServer/user/chargeBP";
            public const string getRaidPoint = "/plugin/logicServer/user/getRaidPoint";
            public const string changeNickName = "/plugin/logicServer/user/changeNickname";
        }

        public UserProtocol()
        {

        }

        /// <summary>
        /// Returns the SHA-1 of the password's UTF-8 bytes as 40 lowercase hex characters:
        /// BitConverter gives text like "AB-CD-...", which is then stripped of dashes and lowered.
        /// </summary>
        private string PasswordHasher(string password)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            sha1.ComputeHash(Encoding.UTF8.GetBytes(password));
            return BitConverter.ToString(sha1.Hash).Replace("-", string.Empty).ToLower();
        }

        public void GetDeviceChangeKey(string password, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost() ;
            Dictionary<string, string> headings = new Dictionary<string, string>();

            post.AddField("password", password);

            // Unlike the other calls in this class that use these three leading flags, the last
            // CompleteRequest flag is false here.
            CompleteRequest(headings, post.Post, true, false, true, false);
            GetResponse(Protocol.getDeviceChangeKey, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
                        Debug.Log("getDeviceChangeKey succeeded");
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
                    // The callback runs on both success and error, so callers must check
                    // r.isError.
                    callback(r);
				});
        }

        public void DeviceChange(string deviceChangeKey, string password, bool applyDeviceChange, Action<CResponse> callback)
        {
            CDeviceChangeReward res = new CDeviceChangeReward();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headings = new Dictionary<string, string>();

            // The flag is sent as the lowercase string "true" or "false", since bool.ToString
            // gives "True" or "False".
            post.AddField("applyDeviceChange", applyDeviceChange.ToString().ToLower());
            post.AddField("deviceChangeKey", deviceChangeKey);
            post.AddField("password", password);

            CompleteRequest(headings, post.Post, true, false, true, true);
			

            // GetResponse is told not to save the idle payload and to run its device-change check;
            // no other call here passes these arguments.
            GetResponse(Protocol.deviceChange, headings,
                post.Post, res,
                (r) =>
                {
                    if (r.isError)
                    {
                        HandleError(r.errors);
                    }
					
                    // As in GetDeviceChangeKey, the callback runs even after an error.
                    callback(r);
				}, isSaveIdlePayloadObj:false, checkDeviceChange:true, isFakeCommunication:false);
        }

        public void GetUserData(Action<CResponse> callback, bool savePostData = true)
        {
            CGetUserData res = new CGetUserData();
			WWWPost post = null;
			// With savePostData false, WWWPost leaves CServer.savePostData as the previous request
			// left it instead of replacing it; this request adds no fields to it.
			if (savePostData) {
				post = new WWWPost();
			} else {
				post = new WWWPost(false);
			}
            Dictionary<string, string> headings = new Dictionary<string, string>();

            CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getUserData, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						JsonData result = r.json.FirstArrayData("result");
						CGetUserData getuser = JsonMapper.ToObject<CGetUserData>(result.ToJson());
                        getuser.CopyResponse(res);

                        // The account is updated before the callback, so the callback can read the
                        // new data through AccountManager.
                        AccountManager.Instance.Account.SetUserData(getuser);

						// userCode is copied only when present; otherwise the account keeps its
						// earlier code.
						if (CServer.Instance.jsonContainsKey(result, "userCode")) {
							AccountManager.Instance.Account.userCode = (string)result["userCode"];
						}
						callback(getuser);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
                });
        }

		public void GetUserStamina(Action<CResponse> callback)
		{
			CResponse res = new CResponse();
			WWWPost post = new WWWPost();
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getUserStamina, headings,
                post.Post, res,
                (r) =>
                {
					if (!r.isError) {
                        callback(r);
					} else {
                        HandleError(r.errors);
					}
				});
        }

        public void ChargeAP(string chargeType, Action<CResponse> callback)
        {
			CResponse res = new CResponse();
			WWWPost post = new WWWPost();
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("chargeType", chargeType);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.chargeAP, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						JsonData result = r.json.FirstArrayData("result");
						// AP, full-AP time, potion and both stone balances are all read from the
						// result and written to the account before the callback; ChargeBP below
						// does the same for BP.
						AccountManager.Instance.Account.AP.Value = (int)result["AP"];
						AccountManager.Instance.Account.maxAPExpectedDate.Value = Convert.ToDateTime(result["maxAPExpectedDate"].ToString());
						AccountManager.Instance.Account.APPotion = JsonMapper.ToObject<Potion>(result["APPotion"].ToJson());
                        AccountManager.Instance.Account.cashStone.Value = (int)result["cashStone"];
						AccountManager.Instance.Account.freeStone.Value = (int)result["freeStone"];
                        callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});
        }

        public void ChargeBP(string chargeType, Action<CResponse> callback)
        {
			CResponse res = new CResponse();
			WWWPost post = new WWWPost();
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("chargeType", chargeType);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.chargeBP, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						JsonData result = r.json.FirstArrayData("result");
                        AccountManager.Instance.Account.BP.SetValueAndForceNotify((int)result["BP"]);
						AccountManager.Instance.Account.maxBPExpectedDate.SetValueAndForceNotify(Convert.ToDateTime(result["maxBPExpectedDate"].ToString()));
						AccountManager.Instance.Account.BPPotion = JsonMapper.ToObject<Potion>(result["BPPotion"].ToJson());
                        AccountManager.Instance.Account.cashStone.Value = (int)result["cashStone"];
						AccountManager.Instance.Account.freeStone.Value = (int)result["freeStone"];
                        callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});
        }

        public void GetRaidPoint(Action<CResponse> callback)
        {
			CResponse res = new CResponse();
			WWWPost post = new WWWPost();
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.getRaidPoint, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						JsonData result = r.json.FirstArrayData("result");
						// The raid point count is pushed into the account before the callback.
						AccountManager.Instance.Account.raidPoint.SetValueAndForceNotify((int)result["raidPoint"]);
						callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});
        }

		/// <summary>
		/// ニックネーム変更
		/// </summary>
        public void ChangeNickName(string nickName, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();

            Dictionary<string, string> headings = new Dictionary<string, string>();

            post.AddField("nickname", nickName);

            CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.changeNickName, headings,
                post.Post, res,
                (r) =>
                {
                    if (!r.isError)
                    {                        
						callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
                });
        }

		public void GetGoogleId(string authCode, Action<CResponse> callback)
		{
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("authCode", authCode);
			
			// This call and GetGameCenterId use the flag set false, false, false, true, which
			// differs from the other calls here.
			CompleteRequest(headings, post.Post, false, false, false, true);
			GetResponse(Protocol.getGoogleId, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						// The login type is saved only after the server accepts the auth code;
						// GetGameCenterId saves "apple" the same way.
						AccountManager.Instance.SaveLoginType("google");
						callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});

		}

		public void GetGameCenterId(string idToken, Action<CResponse> callback)
		{
			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("idToken", idToken);
			
			CompleteRequest(headings, post.Post, false, false, false, true);
			GetResponse(Protocol.getGameCenterId, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						AccountManager.Instance.SaveLoginType("apple");
						callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});			
		}

		public void AssociateSNS (string associationType, string associationId, Action<CResponse> callback){

			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("associationType", associationType);
			post.AddField("associationId", associationId);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.associateSNS, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						JsonData result = r.json.FirstArrayData("result");
						// The login type comes from the server's associationType, and then the
						// stored device ID is deleted; DissociateSNS does the reverse.
						AccountManager.Instance.SaveLoginType(result["associationType"].ToString());
						AccountManager.Instance.DeleteDeviceID();
						callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});
		}

		public void DissociateSNS (string associationType, string associationId, Action<CResponse> callback){

			CResponse res = new CResponse();
			WWWPost post = new WWWPost() ;
			Dictionary<string, string> headings = new Dictionary<string, string>();
			
			post.AddField("associationType", associationType);
			post.AddField("associationId", associationId);
			
			CompleteRequest(headings, post.Post, true, false, true, true);
            GetResponse(Protocol.dissociateSNS, headings,
                post.Post, res,
				(r) => {
                    if (!r.isError)
                    {
						JsonData result = r.json.FirstArrayData("result");
						// Unlinking sets the login type to "none" and stores the device ID
						// returned by the server.
						AccountManager.Instance.SaveLoginType("none");
						AccountManager.Instance.SaveDeviceID(result["deviceId"].ToString());
						callback(r);
                    }
                    else
                    {
                        HandleError(r.errors);
                    }
				});
		}
    }
}
