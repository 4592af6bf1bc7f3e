using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's friends and the friend requests waiting for an answer, refreshed from the server.
/// </summary>
public class FriendList
{
    /// <summary>
    /// Another player as listed in friend, request and stranger lists. Field names are the JSON keys.
    /// </summary>
    public class FriendInfo
    {
        public string userCode = string.Empty;
        public string nickname = string.Empty;
        public int level;
        public string greeting = string.Empty;
        public DateTime lastLoginDate;
        /// <summary>When the player last took this friend's leader along (a friend rests 2 hours after).</summary>
        public DateTime lastRentalDate;
        public CharacterInventoryItem leaderCharacter;

        public FriendInfo()
        {
        }

        public FriendInfo(FriendInfo other)
        {
            userCode = other.userCode;
            nickname = other.nickname;
            level = other.level;
            greeting = other.greeting;
            lastLoginDate = other.lastLoginDate;
            lastRentalDate = other.lastRentalDate;
            leaderCharacter = other.leaderCharacter;
        }
    }

    public List<FriendInfo> friends = new List<FriendInfo>();
    public List<FriendInfo> requests = new List<FriendInfo>();

    /// <summary>
    /// Reloads the friends; the callback runs only on success.
    /// </summary>
    public void refreshFriendList(Action<CResponse> callback)
    {
        CServer.Instance.Friend.GetFriendList((r) =>
        {
            friends = Read(r.json["result"]);
            if (callback != null)
            {
                callback(r);
            }
        });
    }

    /// <summary>
    /// Reloads the requests sent to the player; the callback runs only on success.
    /// </summary>
    public void refreshRequestList(Action<CResponse> callback)
    {
        CServer.Instance.Friend.GetFriendRequestList((r) =>
        {
            requests = Read(r.json["result"]);
            if (callback != null)
            {
                callback(r);
            }
        });
    }

    public static List<FriendInfo> Read(JsonData array)
    {
        List<FriendInfo> list = new List<FriendInfo>();
        if (array == null || !array.IsArray)
        {
            return list;
        }
        for (int i = 0; i < array.Count; i++)
        {
            FriendInfo info = JsonMapper.ToObject<FriendInfo>(array[i].ToJson());
            if (info.leaderCharacter != null)
            {
                info.leaderCharacter.FitAccessorySlots();
            }
            list.Add(info);
        }
        return list;
    }
}
