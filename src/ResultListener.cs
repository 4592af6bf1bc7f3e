/*
 * Drives the result screen's gain counters, and needs at least three labels and three Skip
 * objects, each with a Dororo. InitDororo writes the exp, gold and point gains into labels[0..2]
 * and initialises each Dororo. For gold and point it passes the current account value and that
 * value plus the gain. Update polls until every Dororo reports checkTarget true, then shows the
 * button once. SkipAnimation calls skip on each. closeResult switches the BGM to the title track
 * and opens the friend-request popup.
 */
using UnityEngine;

public class ResultListener : MonoBehaviour
{
    public GameObject button;
    public GameObject[] Skip;
    public UILabel[] labels;
    public GameObject popupRequestFriend; // Result popup에서 친구초대

    bool showbutton = false;

    public void SkipAnimation()
    {
        foreach (GameObject obj in Skip)
        {
            obj.GetComponent<Dororo>().skip();
        }
    }

    void enableButton()
    {
        button.SetActive(true);
        showbutton = true;
    }

    public void InitDororo(int exp, int gold, int pt)
    {
        labels[0].text = "+" + exp;
        labels[1].text = "+" + gold;
        labels[2].text = "+" + pt;

        Skip[0].GetComponent<Dororo>().Init(5000, 5000-exp);
        Skip[1].GetComponent<Dororo>().Init(AccountManager.Instance.Account.gold.Value, AccountManager.Instance.Account.gold.Value + gold);
        Skip[2].GetComponent<Dororo>().Init(AccountManager.Instance.Account.gachaPoint.Value, AccountManager.Instance.Account.gachaPoint.Value + pt);
    }

    void Update()
    {
        if (showbutton == true)
            return;

        if (checkDororo() == true)
            enableButton();
    }

    bool checkDororo()
    {
        foreach (GameObject obj in Skip)
        {
            if (obj.GetComponent<Dororo>().checkTarget() == false)
                return false;
        }
        return true;
    }

    public void closeResult()
    {
        SoundManager.Instance.Change(SoundManager.Instance.title, Shield.EnumSet.SoundType.BGM, 0);
        SoundManager.Instance.Play(Shield.EnumSet.SoundType.BGM, 0);

        popupRequestFriend.SetActive(true);
    }
}
