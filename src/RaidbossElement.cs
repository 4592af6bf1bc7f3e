/*
 * Draws one raid boss card: name and face from the enemy table entry for the boss's template id,
 * level, owner, HP text and gauge, time left before escape, a success or fail stamp, and a normal
 * or rare look. Several widgets are optional and skipped when unassigned, so the same component
 * can serve layouts that lack them. Init must run first because the helpers read the stored
 * raidboss.
 */
using UnityEngine;
using Shield.InGame;

public class RaidbossElement : MonoBehaviour {

    [SerializeField]
    private UIProgressBar hpGauge;
    [SerializeField]
    private UILabel currentHP;
    [SerializeField]
    private UILabel maxHP;

    [SerializeField]
    private UI2DSprite bossFace;
    [SerializeField]
    private UILabel level;
    [SerializeField]
    private UILabel name;

    /// <summary>
    /// 팝업에 없음
    /// </summary>
    [SerializeField]
    private UILabel ownerNickname;

    [SerializeField]
    private GameObject leftTime;
    [SerializeField]
    private GameObject timeEnd;

    /// <summary>
    /// 성공 / 실패 표시를 위한 오브젝트 1:성공  2:실패
    /// </summary>
    [SerializeField]
    private GameObject raidState;

    [SerializeField]
    private UISprite nameLevelBackground;
    [SerializeField]
    private UISprite steelBoard;

    private Color rareNameBackColor = new Color(41f / 255f, 0f, 0f);

    /// <summary>
    /// Set only by Init, so other code can read which boss this card shows.
    /// </summary>
    public Raidboss raidboss {
        get; private set;
    }

    public void Init(Raidboss raidboss) {
        this.raidboss = raidboss;

        EnemyData enemyData = TableManager.Instance.GetDataByKey<EnemyData>(raidboss.templateId);

        name.text = enemyData.displayName;
        level.text = raidboss.level.ToString();
        if(ownerNickname != null) {
            ownerNickname.text = raidboss.ownerNickname;
            ownerNickname.color = Color.white;
        }

        if(currentHP != null) {
            currentHP.text = raidboss.HP.ToString();
        }

        if(maxHP != null) {
            maxHP.text = "/" + raidboss.maxHP.ToString();
        }

        if(hpGauge != null) {
            // Cast to float before dividing so the ratio is not truncated; 300 of 1200 HP gives
            // 0.25.
            float hpRatio = (float)raidboss.HP / raidboss.maxHP;
            hpGauge.value = hpRatio;
        }

        SetEscapeTime(raidboss.escapeDate);
        SetRaidState();
        SetRareUI(raidboss.RaidbossType);

        // The face path is the enemy's characterImage followed by "F"; if loading yields no
        // sprite, the previous face stays.
        Sprite sprite = ObjectLoader.Load("Image/Illustration/FaceIcon/" + enemyData.characterImage + "F") as Sprite;

        if(sprite != null) {
            bossFace.sprite2D = sprite;
        }
    }

    private void SetRareUI(Raidboss.Type status) {
        // Both widgets must be assigned, otherwise the rarity look is left as it was.
        if(steelBoard != null && nameLevelBackground != null) {
            switch (status) {
                case Raidboss.Type.Normal:
#region 노말
                    steelBoard.spriteName = "list_bg";
                    if(steelBoard.GetComponent<UIButton>() != null) {
                        steelBoard.GetComponent<UIButton>().normalSprite = "list_bg";
                    }
                    nameLevelBackground.color = Color.black;
#endregion
                    break;
                case Raidboss.Type.Rare:
#region 레어
                    steelBoard.spriteName = "rarelist_bg";
                    if(steelBoard.GetComponent<UIButton>() != null) {
                        steelBoard.GetComponent<UIButton>().normalSprite = "rarelist_bg";
                    }
                    nameLevelBackground.color = rareNameBackColor;
#endregion
                    break;
            }
        }
    }

    private void SetEscapeTime(System.DateTime escapeTime) {
        if(leftTime != null) {
            // Shows hours and two-digit minutes of the remaining time, so 2 hours 5 minutes left
            // reads "2:05"; once the escape date has passed, timeEnd replaces the countdown.
            System.TimeSpan timeSpan = escapeTime - System.DateTime.Now;

            if (raidboss.escapeDate < System.DateTime.Now) {
                timeEnd.SetActive(true);
                leftTime.SetActive(false);
            } else {
                timeEnd.SetActive(false);
                leftTime.SetActive(true);

                leftTime.GetComponent<UILabel>().text = timeSpan.Hours.ToString() + ":" + string.Format("{0:00}", timeSpan.Minutes);
            }
        }
    }

    public void SetRaidState() {
        // Only an escaped or cleared boss shows the stamp; for InBattle the object is not touched
        // and keeps its current active state.
        if(raidState != null && raidboss.State != Raidboss.RaidState.InBattle) {
            raidState.SetActive(true);
            UISprite spr = raidState.GetComponent<UISprite>();

            switch (raidboss.State) {
                case Raidboss.RaidState.Cleared:
#region 성공

                    spr.spriteName = "raid_success";

#endregion
                    break;
                case Raidboss.RaidState.Escaped:
#region 실패

                    spr.spriteName = "raid_fail";

#endregion
                    break;
            }
        }
    }
}
