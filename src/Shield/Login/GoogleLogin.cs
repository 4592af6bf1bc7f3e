/*
 * Signs the player in through Unity's Social.localUser and keeps the outcome in the inherited
 * isSucceedAuth flag. Initialize only copies the current authenticated state and shows no prompt.
 * Authenticate starts the asynchronous sign-in; on success it saves "google" as the login type and
 * then runs the success callback.
 */
using System;
using UnityEngine;

namespace Shield.Login
{
    /// <summary>
    /// Google Play Games sign-in through Social.localUser; success makes "google" the login type
    /// and the player id the login id.
    /// </summary>
    public class GoogleLogin : PlatformLogin
    {
        public override void Initialize()
        {
            isSucceedAuth = Social.localUser.authenticated;
        }

        public override void Authenticate(Action successCall, Action failureCall)
        {
            // When failureCall is null, enableScreenDelegate gets an empty delegate, so it can be
            // invoked without a null check; the failure branch below still checks failureCall
            // itself.
            enableScreenDelegate = failureCall ?? delegate { };
            Social.localUser.Authenticate(success =>
            {
                isSucceedAuth = success;
                if (success)
                {
                    Debug.Log("Google Play sign-in : " + Social.localUser.id);
                    // The login type is saved before successCall runs, so the callback already
                    // sees it.
                    AccountManager.Instance.SaveLoginType("google");
                    if (successCall != null)
                    {
                        successCall();
                    }
                }
                else
                {
                    Debug.LogError("Google Play sign-in failed.");
                    if (failureCall != null)
                    {
                        failureCall();
                    }
                }
            });
        }
    }
}
