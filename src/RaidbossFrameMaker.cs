/*
 * Styles the boss detail frame: passes the boss to its RaidbossElement, colours the background and
 * face frames by rarity, and shows a state mask for bosses no longer in battle.
 */
using UnityEngine;
using Shield.InGame;

public class RaidbossFrameMaker : MonoBehaviour {
    [SerializeField]
    private UISprite backgroundGradient;
    [SerializeField]
    private UISprite faceFrameLeft;
    [SerializeField]
    private UISprite faceFrameRight;
    [SerializeField]
    private RaidbossElement raidbossElement;

    [SerializeField]
    private GameObject stateMask;

    private Color rareColor = new Color(255f / 255f, 216f / 255f, 0f);

    public void SetElement(Raidboss raidboss) {
        raidbossElement.Init(raidboss);
    }

    public void SetFrameSprite(Raidboss raidboss) {
        if (backgroundGradient != null) {
            backgroundGradient.spriteName = raidboss.RaidbossType == Raidboss.Type.Rare ? "rarebossinfobg" : "bossinfobg";
        }

        // Non-rare bosses are set back to white, so a frame reused after a rare boss loses the
        // rareColor tint.
        if (raidboss.RaidbossType == Raidboss.Type.Rare) {
            faceFrameLeft.color = rareColor;
            faceFrameRight.color = rareColor;
        } else {
            faceFrameLeft.color = Color.white;
            faceFrameRight.color = Color.white;
        }
    }

    public void SetStateMask(Raidboss raidboss) {
        // Escaped shows the fail mask and Cleared the reward mask, while InBattle hides the mask.
        if(raidboss.State != Raidboss.RaidState.InBattle) {
            stateMask.SetActive(true);
            UISprite spr = stateMask.GetComponent<UISprite>();
            switch (raidboss.State) {
                case Raidboss.RaidState.Escaped:
                    spr.spriteName = "raid_fail2";
                    break;
                case Raidboss.RaidState.Cleared:
                    spr.spriteName = "raid_reward2";
                    break;
            }
        } else {
            stateMask.SetActive(false);
        }
    }
}
