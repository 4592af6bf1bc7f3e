using UnityEngine;

namespace HaWeb
{
    /// <summary>
    /// The player card shown inside the remove / accept / reject confirm dialogs of the friend
    /// list, copied from the row the dialog is about.
    /// </summary>
    public class FriendPopUpContent : MonoBehaviour
    {
        [SerializeField]
        UILabel nickname;
        [SerializeField]
        UILabel level;
        [SerializeField]
        LeaderCharacterComponent leaderCharacter;

        public void InitializeWithFriendListItem(FriendListItem item)
        {
            FriendList.FriendInfo info = item.friendInfo;
            nickname.text = info.nickname;
            level.text = info.level.ToString();
            if (info.leaderCharacter != null)
            {
                leaderCharacter.SetCharacterInfo(info.leaderCharacter);
            }
        }
    }
}
