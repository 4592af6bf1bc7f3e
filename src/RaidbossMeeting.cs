/*
 * Runs the raid boss encounter scene. SetMeetingRaidboss stores the boss, fills the
 * RaidbossElement, places boot by rarity and hooks the end of one TweenRotation to reveal the card
 * and enable the collider. StartAnimation starts the calligraphy fill and plays a rarity-specific
 * sound, and the one-line public methods each switch on one scene object. Close clears RaidData's
 * met flag and destroys the scene.
 */
using UnityEngine;
using UniRx;
using Shield.InGame.Effect;

public class RaidbossMeeting : MonoBehaviour {

    [SerializeField]
    private BoxCollider collider;

    [SerializeField]
    private Transform boot;
    [SerializeField]
    private GameObject sa;
    [SerializeField]
    private GameObject tu;
    [SerializeField]
    private GameObject kyul;
    [SerializeField]
    private GameObject jeon;
    [SerializeField]
    private GameObject jin;
    [SerializeField]
    private GameObject jinAlpha;

    [SerializeField]
    private GameObject jinBackOne;
    [SerializeField]
    private GameObject jinBackTwo;
    [SerializeField]
    private GameObject jinBackThree;

    [SerializeField]
    private UI2DSprite bossFace;
    [SerializeField]
    private UILabel level;
    [SerializeField]
    private UILabel name;
    [SerializeField]
    private RaidbossElement raidbossElement;

    [SerializeField]
    private UISpriteFillAmountController calligraphy;

    private Raidboss raidboss;

    public void SetMeetingRaidboss(Raidboss raidboss) {
        this.raidboss = raidboss;

        raidbossElement.Init(raidboss);

        switch (raidboss.RaidbossType) {
            case Raidboss.Type.Normal:
                boot.localPosition = 20f * Vector3.right;
                break;
            case Raidboss.Type.Rare:
                boot.localPosition = 80f * Vector3.left;
                break;
        }

       // The reveal waits for jinBackThree's rotation on a rare boss and for jeon's on a normal
       // one; each call adds another delegate to that tween's onFinished.
       GameObject target = raidboss.RaidbossType == Raidboss.Type.Rare ? jinBackThree : jeon;

       target.GetComponent<TweenRotation>().onFinished.Add(new EventDelegate(()=> { 
            TurnOnBossElement();
        }));
    }

    [ContextMenu("Execute")]
    public void StartAnimation() {
        calligraphy.StartFillAmount();

        // Reads the stored boss, so SetMeetingRaidboss must have run first.
        if(raidboss.RaidbossType == Raidboss.Type.Rare) {
            SoundManager.Instance.SoundEffectPlay("sound/SE_5002");
        } else {
            SoundManager.Instance.SoundEffectPlay("sound/SE_5001");
        }
    }

    public void TurnOnBossElement() {
        raidbossElement.gameObject.SetActive(true);
        collider.enabled = true;
    }

    public void Sa() {
        sa.SetActive(true);
    }

    public void Tu() {
        tu.SetActive(true);
    }

    public void Kyul() {
        kyul.SetActive(true);
    }

    public void Jeon() {
        jeon.SetActive(true);
    }

    public void Jin() {
        // Only a rare boss shows jin, 0.2 seconds after the call; for a normal boss this does
        // nothing.
        if(raidboss.RaidbossType == Raidboss.Type.Rare) {
            Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ => {
                jin.SetActive(true);
            });
        }
    }

    public void JinAlpha() {
        jinAlpha.SetActive(true);
    }

    public void JinBackOne() {
        jinBackOne.SetActive(true);
    }

    public void JinBackTwo() {
        jinBackTwo.SetActive(true);
    }

    public void JinBackThree() {
        jinBackThree.SetActive(true);
    }

    public void Close() {
        // Cleared before the object is destroyed, so RaidData no longer reports a meeting.
        RaidData.Instance.met = false;
        Destroy(this.gameObject);
    }
}
