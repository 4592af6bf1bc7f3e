/*
 * Fetches login-bonus data from the logic server and maps the JSON result into typed response
 * objects for the caller. Both methods complete a fresh header and form and post to a Protocol
 * path. They call back with null when the result's JSON type is None, and they pass errors to
 * HandleError.
 */
using System;
using System.Collections.Generic;

using LitJson;
using UnityEngine;
using Shield.Network;
using ObscuredType;

namespace Shield.Network
{
public class AttendanceProtocol : BaseProtocol
{
    /**
        * ログインボーナスリストの取得
        *
        */
    public void GetLoginBonusList(Action<CResponse[]> callback)
    {
        // The callback gets one CGetLoginBonusListResponse per element of the result array, in
        // order, so a three-element result yields a three-element array. A result of type None
        // gives null.
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        CompleteRequest(header, post.Post);

        GetResponse(Protocol.getLoginBonusList, header, post.Post, res, (r) =>
        {
            if (!r.isError)
            {
                JsonData array = r.json["result"];
                // Any JSON type other than None is treated as an array and indexed element by
                // element.
                if (array.GetJsonType() != JsonType.None)
                {
                    CGetLoginBonusListResponse[] ret = new CGetLoginBonusListResponse[array.Count];
                    for (int i = 0; i < array.Count; ++i)
                    {
                        JsonData param = array[i];
                        // Each element is written back to JSON text and then mapped onto the
                        // response type.
                        ret[i] = JsonMapper.ToObject<CGetLoginBonusListResponse>(param.ToJson());
                    }

                    callback(ret);
                }
                else
                {
                    callback(null);
                }
            }
            else
            {
                HandleError(r.errors);
            }
        }, false, false);
    }

    /**
        * ログインボーナス詳細情報の取得
        *
        */
    public void GetUserLoginBonus(string loginBonusId, Action<CResponse> callback)
    {
        // Unlike the list call, this reads the result through FirstArrayData and maps it onto a
        // single CGetUserLoginBonus.
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        post.AddField("loginBonusId", loginBonusId);
        CompleteRequest(header, post.Post);

        GetResponse(Protocol.getUserLoginBonus, header, post.Post, res, (r) =>
        {
            if (!r.isError)
            {
                JsonData array = r.json.FirstArrayData("result");
                if (array.GetJsonType() != JsonType.None)
                {
                    CGetUserLoginBonus res2 = new CGetUserLoginBonus();
                    res2 = JsonMapper.ToObject<CGetUserLoginBonus>(array.ToJson());

                    callback(res2);
                }
                else
                {
                    callback(null);
                }
            }
            else
            {
                HandleError(r.errors);
            }
        }, false, false);
    }

    /**
        * attendanceのプロトコール
        *
        */
    private static class Protocol
    {
        /// <summary>
        /// Relative server paths used as the action for GetResponse.
        /// </summary>
        public const string getLoginBonusList = "/plugin/logicServer/attendance/getLoginBonusList";
        public const string getUserLoginBonus = "/plugin/logicServer/attendance/getUserLoginBonus";
    }
}
}
