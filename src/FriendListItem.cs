using System;
using HaWeb;
using UnityEngine;

/// <summary>
/// One companion row: nickname, level, time since the last login and the leader card of a
/// friend, a friend request or a stranger. The chosen row is kept as the battle's companion.
/// </summary>
public class FriendListItem : MonoBehaviour
{
    public UILabel nickname;
    public GameObject rank;
    public GameObject playTime;
    public UILabel greeting;
    public LeaderCharacterComponent leaderCharacter;

    public FriendList.FriendInfo friendInfo;
    public CompanionType companionType;
    /// <summary>Set when the row is offered for a mission or a friend list action.</summary>
    public bool isMission;

    public string userCode
    {
        get { return friendInfo != null ? friendInfo.userCode : string.Empty; }
    }

    /// <summary>The server knows a companion (helperId) by its user code.</summary>
    public string userId
    {
        get { return userCode; }
    }

    public bool isStranger
    {
        get { return companionType == CompanionType.Stranger; }
    }

    public void Init(FriendList.FriendInfo friendInfo, CompanionType companionType, bool isMission)
    {
        this.friendInfo = friendInfo;
        this.companionType = companionType;
        this.isMission = isMission;

        nickname.text = friendInfo.nickname;
        rank.GetComponent<UILabel>().text = friendInfo.level.ToString();
        playTime.GetComponent<UILabel>().text = ElapsedText(DateTime.Now - friendInfo.lastLoginDate);
        if (greeting != null)
        {
            greeting.text = friendInfo.greeting;
        }
        if (friendInfo.leaderCharacter != null)
        {
            leaderCharacter.SetCharacterInfo(friendInfo.leaderCharacter);
        }
    }

    /// <summary>
    /// The tutorial's fixed companion: counted as a friend, so no friend request follows the battle.
    /// </summary>
    public void SetTutorialFriendType()
    {
        companionType = CompanionType.Friend;
        isMission = true;
        if (friendInfo == null)
        {
            friendInfo = new FriendList.FriendInfo();
        }
    }

    static string ElapsedText(TimeSpan span)
    {
        if (span.TotalMinutes < 1)
        {
            return "1分以内";
        }
        if (span.TotalHours < 1)
        {
            return (int)span.TotalMinutes + "分前";
        }
        if (span.TotalDays < 1)
        {
            return (int)span.TotalHours + "時間前";
        }
        return (int)span.TotalDays + "日前";
    }
}
