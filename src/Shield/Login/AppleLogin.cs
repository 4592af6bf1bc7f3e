/*
 * Signs in to Game Center through Social.localUser from one lazily created instance. Initialize
 * copies the current sign-in state. Authenticate records the result in PlayerPrefs and the saved
 * login type. On failure it calls the failure callback; on success it calls the success callback
 * and then passes the player id to a Title in the scene.
 */
using System;
using UnityEngine;

namespace Shield.Login
{
    /// <summary>
    /// Game Center sign-in through Social.localUser. On success the player id goes to the title
    /// (onAuthenticateLocalPlayer) and "apple" becomes the login type; GameCenterListener reports
    /// the outcome the same way.
    /// </summary>
    public class AppleLogin : PlatformLogin
    {
        private static AppleLogin instance;

        public static AppleLogin Instance
        {
            get
            {
                // Created on first use and reused afterwards.
                if (instance == null)
                {
                    instance = new AppleLogin();
                }
                return instance;
            }
        }

        public override void Initialize()
        {
            isSucceedAuth = Social.localUser.authenticated;
        }

        public override void Authenticate(Action successCall, Action failureCall)
        {
            // A null failureCall becomes an empty delegate, so the failure branch can call it
            // without a check.
            enableScreenDelegate = failureCall ?? delegate { };
            Social.localUser.Authenticate(success =>
            {
                isSucceedAuth = success;
                // Written before the branch, so both outcomes are recorded.
                PlayerPrefs.SetString("GameCenterSign", success ? "sign" : "unsign");
                if (!success)
                {
                    AccountManager.Instance.SaveLoginType("none");
                    enableScreenDelegate();
                    return;
                }
                AccountManager.Instance.SaveLoginType("apple");
                if (successCall != null)
                {
                    successCall();
                }
                // Only reached on success; with no Title in the scene, the id is not passed on.
                Title title = UnityEngine.Object.FindObjectOfType<Title>();
                if (title != null)
                {
                    title.onAuthenticateLocalPlayer(Social.localUser.id);
                }
            });
        }
    }
}
