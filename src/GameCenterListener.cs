/*
 * Handles the Game Center sign-in result: stores sign or unsign under GameCenterSign, clears the
 * saved login type on failure, then calls enableScreenDelegate; pausing the app re-initializes
 * AppleLogin.
 */
using UnityEngine;
using Shield.Login;

public class GameCenterListener : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void OnResult(string success){
		// Only the exact string "true" counts as success; anything else, null included, is treated
		// as failure.
		if(string.Compare(success,"true")==0){
			Debug.Log("Auth Succeed.");
			Debug.Log("IOS Success Login Get Gamecenter Data");
			if(AppleLogin.Instance.isSucceedAuth) {
				AppleLogin.Instance.isSucceedAuth = false;
			}
			PlayerPrefs.SetString("GameCenterSign", "sign");
		} else {
			Debug.LogError("Ios Auth failed.");
			PlayerPrefs.SetString("GameCenterSign", "unsign");
			
			AccountManager.Instance.SaveLoginType("none");
		}
		AppleLogin.Instance.enableScreenDelegate();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			AppleLogin.Instance.Initialize();	
		}
	}
}
