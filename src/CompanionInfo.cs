/*
 * Copies a FriendListItem row's nickname, rank text and leader card into this slot's own widgets.
 * Any missing part of the row becomes empty text.
 */
using UnityEngine;

/// <summary>
/// The companion's slot of a deck page: its nickname, rank and leader card.
/// </summary>
public class CompanionInfo : MonoBehaviour
{
    [SerializeField]
    UILabel nickname;
    [SerializeField]
    UILabel rank;
    [SerializeField]
    LeaderCharacterComponent leaderCharacter;

    public void SetData(FriendListItem companion)
    {
        if (companion == null)
        {
            return;
        }
        nickname.text = companion.nickname != null ? companion.nickname.text : string.Empty;
        UILabel rankLabel = companion.rank != null ? companion.rank.GetComponent<UILabel>() : null;
        rank.text = rankLabel != null ? rankLabel.text : string.Empty;
        // When the row has no leader info, the leader card keeps whatever it showed before.
        if (companion.leaderCharacter != null && companion.leaderCharacter.characterInfo != null)
        {
            leaderCharacter.SetCharacterInfo(companion.leaderCharacter.characterInfo);
        }
    }
}
