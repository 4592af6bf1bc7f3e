/*
 * On Awake, builds one row per account friend and writes the counter. The label is not bound to
 * the list, so RefreshFriendCount must be called again after it changes.
 */
using UnityEngine;

namespace HaWeb
{
    /// <summary>
    /// The player's friends tab, with the "friends / maximum" counter.
    /// </summary>
    public class FriendListView : FriendListBase
    {
        [SerializeField]
        UILabel friendCountLabel;

        void Awake()
        {
            MakeCompanionRows(AccountManager.Instance.Account.FriendList, CompanionType.Friend, true);
            RefreshFriendCount();
        }

        public void RefreshFriendCount()
        {
            Account account = AccountManager.Instance.Account;
            // For example, 12 friends with maxFriend 50 gives "12/50".
            friendCountLabel.text = account.FriendList.Count + "/" + account.maxFriend;
        }
    }
}
