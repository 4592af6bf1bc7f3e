/*
 * Fills one scoreboard row from a Participant with nickname, count and damage, colouring the
 * nickname with selfColor when the row belongs to the signed-in account.
 */
using UnityEngine;

public class RaidScoreElement : MonoBehaviour {

    [SerializeField]
    private UILabel nickname;

    [SerializeField]
    private UILabel count;

    [SerializeField]
    private UILabel damage;

    private string userCode;

    private Color selfColor = new Color(0, 1f, 180f / 255f);

    public void Init(Participant participant, bool self = false) {
        userCode = participant.userCode;

        nickname.text = participant.nickname;
        // Rows are matched to the account by user code; every other row is set to white.
        if (participant.userCode == AccountManager.Instance.Account.userCode) {
            nickname.color = selfColor;
        } else{
            nickname.color = Color.white;
        }

        count.text = participant.count.ToString();
        damage.text = participant.damage.ToString();
    }
}
