/*
 * Gives the protocol classes one base that forwards request completion, sending, error handling
 * and JSON key checks to the CServer singleton. SaveResponseParameter bundles every argument of a
 * send into one object. The second GetResponse overload can then issue the whole call from that
 * object.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


namespace Shield.Network
{
    public class BaseProtocol
    {
        /// <summary>
        /// The defaults pass useAccessToken, useSignature and setHeader as true and useUserID as
        /// false. Every protocol class here calls it with only the header and the form.
        /// </summary>
        public void CompleteRequest(Dictionary<string, string> header, WWWForm post, bool useAccessToken = true, bool useUserID = false, bool useSignature = true, bool setHeader = true)
        {
            CServer.Instance.CompleteRequest(header, post, useAccessToken, useUserID, useSignature, setHeader);
        }
        /// <summary>
        /// Callers here pass false for both secure and isSaveIdlePayloadObj, which overrides the
        /// true default of the latter.
        /// </summary>
        public void GetResponse(string action, Dictionary<string, string> postHeader, WWWForm postData, CResponse res, Action<CResponse> callback, bool secure = false, bool isSaveIdlePayloadObj = true, bool checkDeviceChange = false, bool isFakeCommunication = false)
        {
            CServer.Instance.GetResponse(action, postHeader, postData, res, callback, secure, isSaveIdlePayloadObj, checkDeviceChange, isFakeCommunication);
        }
        /// <summary>
        /// Unpacks a stored SaveResponseParameter into the same CServer call the other overload
        /// makes, in field order.
        /// </summary>
        public void GetResponse(SaveResponseParameter saveResponseParameter)
        {
            CServer.Instance.GetResponse(saveResponseParameter.action,
                                         saveResponseParameter.postHeader,
                                         saveResponseParameter.postData,
                                         saveResponseParameter.res,
                                         saveResponseParameter.callback,
                                         saveResponseParameter.secure,
                                         saveResponseParameter.showLoadingCircle,
                                         saveResponseParameter.retrying,
                                         saveResponseParameter.forceFake);
        }

        /// <summary>
        /// Static, unlike the other forwarders, so it can be called without an instance.
        /// </summary>
        public static void HandleError(List<CError> errors)
        {
            CServer.Instance.HandleError(errors);
        }

        public bool jsonContainsKey(JsonData data, string key)
        {
            return CServer.Instance.jsonContainsKey(data, key);
        }
    }

    public class SaveResponseParameter
    {
        public string action;
        public Dictionary<string, string> postHeader;
        public WWWForm postData;
        public CResponse res;
        public Action<CResponse> callback;
        public bool secure;
        public bool showLoadingCircle;
        public bool retrying;
        public bool forceFake;

        /// <summary>
        /// showLoadingCircle defaults to true, and every other flag defaults to false.
        /// </summary>
        public void SetSaveResponseParameter(
            string action, Dictionary<string, string> postHeader, WWWForm postData, CResponse res,
            Action<CResponse> callback, bool secure = false, bool showLoadingCircle = true, 
            bool retrying = false, bool forceFake = false)
        {
            this.action = action;
            this.postHeader = postHeader;
            this.postData = postData;
            this.res = res;
            this.callback = callback;
            this.secure = secure;
            this.showLoadingCircle = showLoadingCircle;
            this.retrying = retrying;
            this.forceFake = forceFake;
        }
    }
}
