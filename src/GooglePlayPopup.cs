/*
 * Links or unlinks the player's account with Google Play Games. RefreshLoginState shows either the
 * associate or the dissociate button, depending on the account's login type. Authenticate signs in
 * to the social platform when needed and then calls Associate. Associate asks the server to link
 * the Play Games user id and, on its reply, fetches the server's achievement list so
 * CheckAchievementPass can complete cleared achievements on Google. Dissociate asks the server to
 * unlink, signs out of Play Games and refreshes the buttons. Start registers Close with the
 * back-button stack, and Close pops it before destroying the popup.
 */
using UnityEngine;
using Shield;
using Shield.Achievement;
using UniLinq;
using System.Collections.Generic;
using LitJson;
using Shield.Dialog;
using GooglePlayGames;

public class GooglePlayPopup : MonoBehaviour
{
    public GameObject associateButton;
    public GameObject dissociateButton;

    bool isGoogleLogined;

    bool mWaitingForAuth;

    List<UnityEngine.SocialPlatforms.IAchievement> socialAchievementData;

    void Start()
    {
        BackButtonManager.Instance.PushPopup(this.gameObject, Close);
    }

    public void Init()
    {
        RefreshLoginState();
    }

    public void RefreshLoginState()
    {
        // The match ignores case, so "Google" or "GOOGLE" also counts as a Google login.
        isGoogleLogined = string.Compare(AccountManager.Instance.GetLoginType(), "google", true) == 0 ? true : false;
        Debug.Log("isGoogleLogined : " + isGoogleLogined);

        if (!isGoogleLogined)
        {
            associateButton.SetActive(true);
            dissociateButton.SetActive(false);
        }
        else
        {
            associateButton.SetActive(false);
            dissociateButton.SetActive(true);
        }
    }

    public void Authenticate()
    {
        if (!Social.localUser.authenticated)
        {
            mWaitingForAuth = true;

            // The callback clears the waiting flag either way; only a successful sign-in goes on
            // to Associate.
            Social.localUser.Authenticate((bool success) => {
                mWaitingForAuth = false;

                if (success)
                {
                    Debug.Log("Auth Succeed.");
                    Associate();
                }
                else                    
                    Debug.LogError("Auth failed.");
            });
        }
        else
        {
            Debug.LogError("Social.localUser.authenticated : " + Social.localUser.authenticated);
            // The user is already signed in, so linking goes ahead without another sign-in prompt.
            Associate();
        }
    }

    void Associate()
    {
        // 이미 구글 계정으로 로그인된 상태이면 연동 무시
        if (string.Compare(AccountManager.Instance.GetLoginType(), "google", true) == 0)
        {
            RefreshLoginState();
            return;
        }

        // Sends the Play Games user id to the server; the rest of the linking work happens in its
        // callback.
        CServer.Instance.User.AssociateSNS("google", GooglePlayGames.PlayGamesPlatform.Instance.GetUserId(), (r) => {

            var achievementListDatas = TableManager.Instance.GetTableTypeValue<AchievementTableData>();

            CServer.Instance.Tutorial.GetAchievementList((response) =>
            {
                JsonData jd = response.json["result"];

                AchievementData[] achievementData = JsonMapper.ToObject<AchievementData[]>(jd.ToJson());

                // Google achievements are synced only if the social user is still signed in when
                // the list arrives.
                if (Social.localUser.authenticated)
                    CheckAchievementPass(achievementListDatas, achievementData);
            });

            // These calls sit after the achievement request is issued, not inside its callback, so
            // the buttons and the confirmation dialog do not wait for the achievement sync.
            RefreshLoginState();
            new DialogTools("Associate", "AssociatedSNS");
        });
    }

    /// <summary>
    /// For each cleared server achievement, looks up its Google achievement id in the table
    /// dictionary, which must hold every such achievementId as a key. It then loads Google's
    /// achievement list and reports 100 percent progress for each entry with that id that is not
    /// yet completed. Entries with an empty Google id are skipped. One LoadAchievements request is
    /// made per cleared entry, so three cleared entries with Google ids start three loads.
    /// </summary>
    public void CheckAchievementPass(Dictionary<string, AchievementTableData> achievementListDatas, AchievementData[] achievementDatas )
    {
        for(int i = 0; i < achievementDatas.Length; i++)
        {
            if(achievementDatas[i].isCleared == true)
            {
                string empty = achievementListDatas[achievementDatas[i].achievementId].googleAchievementId;
                
                if(!string.IsNullOrEmpty(empty))
                {
                    Debug.Log("Check socialID = " + empty);
                    GooglePlayGames.PlayGamesPlatform.Instance.LoadAchievements((achievements) =>
                    {
                        socialAchievementData = achievements.ToList();

                        if(socialAchievementData != null && socialAchievementData.Count > 0)
                        {
                            var notPassedAchievementList = socialAchievementData.Where((checkNotPassed) => {
                                return checkNotPassed.id == empty;
                            }).Where((checkData) => {
                                return checkData.completed != true;
                            });

                            if (notPassedAchievementList != null)
                            {
                                foreach (var notPassedAchievement in notPassedAchievementList)
                                {
                                    // The achievement is copied on each iteration so the logging
                                    // callback reports the one it was created for.
                                    var id = notPassedAchievement;
                                    void list(bool r) {
                                        Debug.Log("Google Achievement Id : " + id.id);
                                        Debug.Log("Google Achievement result : " + r.ToString());
                                    }


                                    GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(notPassedAchievement.id, 100.0, list);
                                }
                            }
                            else
                                Debug.Log("==notPassedAchievementList Null Data");
                        }
                        else
                            Debug.Log("==SocialAchievementData Null Data");
                    });
                }
            }
        }
    }

    public void Dissociate()
    {
        CServer.Instance.User.DissociateSNS("google", GooglePlayGames.PlayGamesPlatform.Instance.GetUserId(), (r) => {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();

            RefreshLoginState();
            new DialogTools("Dissociate", "DissociatedSNS");
        });
    }

    public void Close()
    {
        BackButtonManager.Instance.PopPopup();
        Destroy(this.gameObject);
    }
}
