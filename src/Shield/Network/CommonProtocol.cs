/*
 * Wraps four server endpoints for shared game data: the common configuration, information entries,
 * the bundle list and the maintenance check. Each public method builds an empty post body and
 * header dictionary, passes both to the base class's CompleteRequest, then hands them to
 * GetResponse with a handler that runs when the reply arrives. On success the handler stores the
 * parsed data on the Configuration singleton or on this object's Information field, then invokes
 * the caller's callback. On error it passes r.errors to HandleError, and the callback is not
 * invoked on that path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Shield;
using Shield.Dialog;

namespace Shield.Network
{
    public class CommonProtocol : BaseProtocol
    {
        /// <summary>
        /// Endpoint paths passed to GetResponse, one per public method below.
        /// </summary>
        private static class Protocol
        {
            public const string getConfiguration = "/plugin/logicServer/common/getConfiguration";
            public const string getInformation = "/plugin/logicServer/common/getInformation";
            public const string getBundleList = "/plugin/logicServer/common/getBundleList";
            public const string checkMaintenance = "/plugin/logicServer/common/checkMaintenance";
        }

        /// <summary>
        /// Set by GetInformation on a successful reply whose result is present; it keeps its
        /// previous value if the result is absent or mapping throws.
        /// </summary>
        public Information[] Information;

        public void GetConfiguration(Action<CResponse> callback)
        {
            CResponse myResponse = new CResponse();
            WWWPost wwwPost = new WWWPost();
            Dictionary<string, string> reqhead = new Dictionary<string, string>();

            // The request goes out with no access token, user ID or signature. CompleteRequest
            // must run before GetResponse, because it gets the same reqhead and post data that are
            // then sent.
            base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: false, useUserID: false, useSignature:false, setHeader:true);

            GetResponse(
	            Protocol.getConfiguration,
            	reqhead, 
            	wwwPost.Post, 
            	myResponse, 
            	(r)=>
            	{
            		if (!r.isError)
            		{
            			// The "result" entry is read through FirstArrayData, and the mapped
            			// CommonConfiguration replaces the stored common configs through
            			// SetCommonConfigs.
            			JsonData result = r.json.FirstArrayData("result");
            			try{
            			Configuration.Instance.SetCommonConfigs(JsonMapper.ToObject<Configuration.CommonConfiguration>(result.ToJson()));
            			}catch(System.InvalidOperationException e)
            			{
            				// A mapping failure is only logged, and the callback below still runs,
            				// so a caller sees success even when the configuration was not
            				// updated.
            				Debug.LogError(e.ToString());
            			}
            			callback(r);
            		}
	             	else
		            {
		            	CommonProtocol.HandleError(r.errors);
		            }
            	}
            );
        }

        /// <summary>
        /// Unlike the other three calls in this class, this one sends the access token and user ID
        /// and asks for a signature.
        /// </summary>
        public void GetInformation(Action<CResponse> callback)
        {
            CInformation myResponse = new CInformation();
            WWWPost wwwPost = new WWWPost();
            Dictionary<string, string> reqhead = new Dictionary<string, string>();

            base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true, useUserID: true, useSignature:true, setHeader:true);

            GetResponse(
                Protocol.getInformation,
                reqhead, 
                wwwPost.Post, 
                myResponse, 
                (r)=>
					{
						if (!r.isError)
						{
							// Here "result" is read directly rather than through FirstArrayData,
							// because the whole value is mapped as an array of Information.
							JsonData result = r.json["result"];
							// A result with no JSON type leaves Information untouched, but the
							// callback still reports success.
							if(result.GetJsonType() != JsonType.None)
							{
								try{
									Information = JsonMapper.ToObject<Information[]>(result.ToJson());
								}catch(System.InvalidOperationException e)
								{
									Debug.LogError(e.ToString());
								}
							}
							callback(r);
						}
		             	else
			            {
			            	CommonProtocol.HandleError(r.errors);
			            }
					}
				);
        }

		public void GetBundleList(Action<CResponse> callback)
		{
			CGetBundleList myResponse = new CGetBundleList();
            WWWPost wwwPost = new WWWPost();
            Dictionary<string, string> reqhead = new Dictionary<string, string>();

            // Asks for every bundle by sending the JSON array ["all"] as the requestBundleName
            // field.
            List<string> list = new List<string>();
            list.Add("all");
            wwwPost.AddField("requestBundleName", JsonMapper.ToJson(list));

            base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: false, useUserID: false, useSignature:false, setHeader:true);

            GetResponse(
                Protocol.getBundleList,
                reqhead, 
                wwwPost.Post, 
                myResponse, 
                (r)=>
					{
						if (!r.isError)
						{
							JsonData result = r.json.FirstArrayData("result");
							try{
								// The mapped list replaces Configuration.Instance.BundleList; if
								// mapping throws, the old list stays and the error is only logged.
								Configuration.Instance.BundleList = JsonMapper.ToObject<CGetBundleList>(result.ToJson());
							}catch(System.InvalidOperationException e)
							{
								Debug.LogError(e.ToString());
							}
							callback(r);
						}
		             	else
			            {
			            	CommonProtocol.HandleError(r.errors);
			            }
					}
				);
		}

		/// <summary>
		/// savePostData decides which WWWPost constructor builds the body; false uses the overload
		/// that takes false.
		/// </summary>
		public void CheckMaintenance(Action<CResponse> callback, bool savePostData = true)
		{
            CMaintenance myResponse = new CMaintenance();
            WWWPost wwwPost = null; 

            if (savePostData)
            {
                wwwPost = new WWWPost(); 
            }
            else
            {
                wwwPost = new WWWPost(false);
            }
            
            Dictionary<string, string> reqhead = new Dictionary<string, string>();

            base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: false, useUserID: false, useSignature:false, setHeader:true);

            GetResponse(
                Protocol.checkMaintenance,
                reqhead, 
                wwwPost.Post, 
                myResponse, 
                (r)=>
					{
						// Nothing is parsed or stored from this reply here; the callback receives
						// r unchanged.
						if (!r.isError)
						{
							callback(r);
						}
		             	else
			            {
			            	CommonProtocol.HandleError(r.errors);
			            }
					}
				);
		}
    }
}
