/*
 * Every public method here passes an endpoint path and an optional userCode to Send. Send builds
 * the POST fields and headers, then routes the reply either to the caller's callback or to
 * HandleError. GetStrangerFriendList is the only method that keeps state: it replaces strangerList
 * from the reply's "result" before its callback runs, so that list reflects the last successful
 * call.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Shield.Network
{
    /// <summary>
    /// Client for the friend endpoints. Success runs the callback; an error goes to HandleError
    /// and the callback is not run.
    /// </summary>
    public class FriendProtocol : BaseProtocol
    {
        /// <summary>
        /// Endpoint paths passed to GetResponse as the action; the userCode variants post the other
        /// player's code, and the list queries post nothing.
        /// </summary>
        private static class Protocol
        {
            public const string getFriendList = "/plugin/logicServer/friend/getFriendList";
            public const string getFriendRequestList = "/plugin/logicServer/friend/getFriendRequestList";
            public const string getStrangerList = "/plugin/logicServer/friend/getStrangerList";
            public const string acceptFriend = "/plugin/logicServer/friend/acceptFriend";
            public const string rejectFriend = "/plugin/logicServer/friend/rejectFriend";
            public const string breakUpFriend = "/plugin/logicServer/friend/breakUpFriend";
            public const string requestFriend = "/plugin/logicServer/friend/requestFriend";
        }

        /// <summary>
        /// Players offered as companions who are not friends, from the last GetStrangerFriendList.
        /// </summary>
        public List<FriendList.FriendInfo> strangerList = new List<FriendList.FriendInfo>();

        public void GetFriendList(Action<CResponse> callback)
        {
            Send(Protocol.getFriendList, null, callback);
        }

        public void GetFriendRequestList(Action<CResponse> callback)
        {
            Send(Protocol.getFriendRequestList, null, callback);
        }

        public void GetStrangerFriendList(Action<CResponse> callback)
        {
            Send(Protocol.getStrangerList, null, (r) =>
            {
                // The list is replaced before the callback runs, so code in the callback reads the
                // new strangerList. On an error reply Send never reaches this lambda, so the
                // previous list stays.
                strangerList = FriendList.Read(r.json["result"]);
                callback(r);
            });
        }

        public void AcceptFriend(string userCode, Action<CResponse> callback)
        {
            Send(Protocol.acceptFriend, userCode, callback);
        }

        public void RejectFriend(string userCode, Action<CResponse> callback)
        {
            Send(Protocol.rejectFriend, userCode, callback);
        }

        public void BreakUpFriend(string userCode, Action<CResponse> callback)
        {
            Send(Protocol.breakUpFriend, userCode, callback);
        }

        public void RequestFriend(string userCode, Action<CResponse> callback)
        {
            Send(Protocol.requestFriend, userCode, callback);
        }

        /// <summary>
        /// userCode is null for the three list queries, which then post no fields at all. The
        /// callback runs only for a reply without an error, so a caller waiting on it gets no call
        /// when the request fails.
        /// </summary>
        private void Send(string action, string userCode, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            if (userCode != null)
            {
                post.AddField("userCode", userCode);
            }

            // CompleteRequest gets the post body after userCode has been added, so the field must
            // be added before this call.
            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(action, headers, post.Post, res, (r) =>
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
    }
}
