/*
 * Profile panel filled from the current account: the leader from the first main-deck character,
 * plus the level, nickname and user code. Init runs on every enable and is also called directly to
 * refresh the panel after a nickname change.
 */
using UnityEngine;
using Shield;

public class UserInformation : MonoBehaviour
{
    #region Unity
    public LeaderCharacterComponent leaderCharacterComponent;
    public UILabel CharacterRankNumber;
    public UILabel NickName;
    public UILabel UserID;
    #endregion
    #region UNITY
    void OnEnable()
    {
        Init();
    }
    #endregion
    #region Public Method
    public void Init()
    {
        leaderCharacterComponent.SetCharacterInfo(AccountManager.Instance.Account.party.GetMainDeck()[0]);
        CharacterRankNumber.text = AccountManager.Instance.Account.level.Value.ToString();
        NickName.text = AccountManager.Instance.Account.nickname;
        UserID.text = AccountManager.Instance.Account.userCode;
    }
    #endregion
}
