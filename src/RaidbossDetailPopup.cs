/*
 * Shows the detail of one raid boss: its summary card, a scoreboard of participants, and either a
 * help-request button for the owner or a participation tag for anyone else. Init drives setup in
 * order: frame and card through RaidbossFrameMaker, the scoreboard, the owner and participation
 * flags, the badge, then a reward claim for a cleared boss. The popup registers with
 * BackButtonManager while enabled and Close only hides it, destroying the score rows it created so
 * the next Init starts with an empty grid.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield.Dialog;

public class RaidbossDetailPopup : MonoBehaviour {
    [SerializeField]
    private UISprite backgroundGradient;
    [SerializeField]
    private UISprite faceFrameTop;
    [SerializeField]
    private UISprite faceFrameSide;
    [SerializeField]
    private UISprite faceFrameBottom;
    [SerializeField]
    private RaidbossElement raidbossElement;
    [SerializeField]
    private GameObject selfParticipant;
    [SerializeField]
    private RaidbossFrameMaker raidbossFrameMaker;

    [SerializeField]
    private UIGrid scoreGrid;
    [SerializeField]
    private GameObject scoreTemplate;
    [SerializeField]
    private GameObject stateMask;

    [SerializeField]
    private GameObject buttonHelp;

    [SerializeField]
    private GameObject participationTag;
    [SerializeField]
    private RecursiveLocalize participationLabel;

    private Raidboss raidboss;

    /// <summary>
    /// Rows cloned into the grid by MakeRaidScoreBoard; the owner's entry is not kept here because
    /// it uses the fixed selfParticipant row.
    /// </summary>
    private List<GameObject> scoreList = new List<GameObject>();
    private bool iAmOwner;
    private bool iAmParticipatedIn;

    /// <summary>
    /// Push and pop pair with enable and disable, so the back button reaches Close only while the
    /// popup is visible.
    /// </summary>
    private void OnEnable() {
        BackButtonManager.Instance.PushPopup(this.gameObject, Close);
    }

    private void OnDisable() {
        BackButtonManager.Instance.PopPopup();
    }

    public void Init(Raidboss raidboss, List<Participant> participantList) {
        this.raidboss = raidboss;

        raidbossFrameMaker.SetElement(raidboss);

        raidbossFrameMaker.SetFrameSprite(raidboss);

        raidbossFrameMaker.SetStateMask(raidboss);

        MakeRaidScoreBoard(raidboss.ownerUserCode, participantList);

        CheckOwnerOrNot(raidboss.ownerUserCode, participantList);

        SetBadge(iAmOwner, iAmParticipatedIn);

        // For a cleared boss the participant reward is requested on each Init; a reward popup
        // appears only when the response carries a result.
        if(raidboss.State == Raidboss.RaidState.Cleared) {
            CServer.Instance.Raidboss.ReceiveParticipantReward(raidboss.raidbossId, r => {
                var result = r.json["result"];
                if (result.GetJsonType() != LitJson.JsonType.None) {

                    RewardData[] rewardDataList = LitJson.JsonMapper.ToObject<RewardData[]>(result.ToJson());
                    GameObject rp = NGUITools.AddChild(this.gameObject, ObjectLoader.Load("Prefabs/UI/quest/RewardPopup") as GameObject);
                    rp.GetComponent<RewardPopup>().SetRewards(RewardPopup.RewardType.RaidbossReward, rewardDataList);
                }
            });

        } else if(raidboss.State == Raidboss.RaidState.Escaped) {
            // An escaped boss hides the help button, overriding what SetBadge set just before.
            buttonHelp.SetActive(false);
        }
    }

    private void CheckOwnerOrNot(string ownerUserCode, List<Participant> participantList) {
        iAmOwner = AccountManager.Instance.Account.userCode == ownerUserCode;

        // True when any listed participant has the account's user code; the owner counts only if
        // the owner is in participantList.
        iAmParticipatedIn = participantList.Exists(it => it.userCode == AccountManager.Instance.Account.userCode);

        SetBadge(iAmOwner, iAmParticipatedIn);
    }

    /// <summary>
    /// For the owner the help button shows and is enabled only if the owner has taken part and has
    /// not yet asked for help; for others the tag reads participation in green or non-participation
    /// in grey.
    /// </summary>
    private void SetBadge(bool iAmOwner, bool iAmParticipatedIn) {
        if (iAmOwner) {
            buttonHelp.SetActive(true);
            participationTag.SetActive(false);

            RecursiveLocalize buttonHelpLabel = buttonHelp.GetComponentInChildren<RecursiveLocalize>();

            if (iAmParticipatedIn) {
                //도움 요청

                if (raidboss.requestedForHelp) {
                    buttonHelpLabel.key = "AlreadyRequestedHelp";
                    buttonHelpLabel.OnLocalize();

                    buttonHelp.GetComponent<UIButton>().isEnabled = false;
                } else {
                    buttonHelpLabel.key = "RequestHelp";
                    buttonHelpLabel.OnLocalize();

                    buttonHelp.GetComponent<UIButton>().isEnabled = true;
                }
            } else {
                //도움 요청 불가
                buttonHelpLabel.key = "CanNotRequestHelp";
                buttonHelpLabel.OnLocalize();

                buttonHelp.GetComponent<UIButton>().isEnabled = false;
            }
        } else {
            buttonHelp.SetActive(false);
            participationTag.SetActive(true);

            if (iAmParticipatedIn) {
                //참여
                participationLabel.key = "PARTICIPATION";
                participationLabel.OnLocalize();
                participationLabel.GetComponent<UILabel>().color = new Color(60f / 255f, 255f / 255f, 0f / 255f);

            } else {
                //비참여
                participationLabel.key = "NONPARTICIPATION";
                participationLabel.OnLocalize();
                participationLabel.GetComponent<UILabel>().color = new Color(195f / 255f, 195f / 255f, 195f / 255f);
            }
        }
    }
    private void MakeRaidScoreBoard(string onwerUserCode, List<Participant> participantList) {
        selfParticipant.SetActive(false);
        // The template is activated so its clones come out active, then deactivated after the loop
        // so the template itself stays hidden.
        scoreTemplate.SetActive(true);

        foreach (Participant participant in participantList) {
            // The owner's entry fills the fixed selfParticipant row and refreshes its anchors,
            // while every other entry gets a new grid row; without an owner entry selfParticipant
            // stays hidden.
            if (onwerUserCode == participant.userCode) {
#region 오너
                selfParticipant.SetActive(true);
                selfParticipant.GetComponent<RaidScoreElement>().Init(participant);
                foreach (UIWidget w in selfParticipant.GetComponentsInChildren<UIWidget>()) {
                    w.UpdateAnchors();
                }

#endregion
            } else {
                GameObject score = NGUITools.AddChild(scoreGrid.gameObject, scoreTemplate);
                score.GetComponent<RaidScoreElement>().Init(participant);

                scoreList.Add(score);
            }
        }

        scoreTemplate.SetActive(false);

        scoreGrid.Reposition();
    }

    public void RequestToHelp() {
        // The callback marks the boss as requested and redraws the badge, which then shows the
        // already-requested label with the button disabled.
        CServer.Instance.Raidboss.RequestForHelp(raidboss.raidbossId, r => {
            raidboss.requestedForHelp = true;
            SetBadge(iAmOwner, iAmParticipatedIn);

            new DialogTools(string.Empty, "RequestHelpToFriend", DialogType.Alert, null, null);
        });
    }

    public void Close() {
        foreach (GameObject go in scoreList) {
            Destroy(go);
        }
        scoreList.Clear();

        // An escaped or cleared boss is handed by id to ThrowOutElement on the root's
        // RaidbossScene when the popup closes.
        if(raidboss.State != Raidboss.RaidState.InBattle) {
            transform.root.GetComponent<RaidbossScene>().ThrowOutElement(raidboss.raidbossId);
        }

        this.gameObject.SetActive(false);
    }


}
