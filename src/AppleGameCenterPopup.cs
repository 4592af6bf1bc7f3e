/*
 * A popup that links or unlinks the player's account with Apple Game Center. Start registers it
 * with the back-button stack, and RefreshLoginState shows either the link or the unlink button
 * depending on the current login type. Authenticate checks a stored sign flag and signs the local
 * user in if needed. Associate then sends that user's id to the server, and each server reply
 * refreshes the buttons and shows a dialog.
 */
using UnityEngine;
using Shield.Dialog;

public class AppleGameCenterPopup : MonoBehaviour
{
	public GameObject associateButton;
	public GameObject dissociateButton;

	bool isAppleLogined;
	private bool mWaitingForAuth;

	// Use this for initialization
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
		// The comparison ignores case, so any casing of "apple" counts as Apple login.
		isAppleLogined = string.Compare(AccountManager.Instance.GetLoginType(), "apple", true) == 0;
		Debug.Log("isAppleLogined : " + isAppleLogined);

		if (!isAppleLogined)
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
		// If the key is missing, the default "unsign" applies, so the alert is shown whenever the
		// stored value contains "unsign".
		if (!PlayerPrefs.GetString("GameCenterSign", "unsign").Contains("unsign"))
		{
			// Auth
			if (Social.localUser.authenticated == false)
			{
				// Stays true while the asynchronous sign-in is pending and is cleared in its
				// callback, whether it succeeds or fails.
				mWaitingForAuth = true;
				Social.localUser.Authenticate((bool success) =>
				{
					mWaitingForAuth = false;

					if (success)
					{
						Debug.Log("Auth Succeed.");

						Associate();
					}
					else
					{
						Debug.LogError("Auth failed.");
					}
				});
			}
			else
			{
				Debug.LogError("Social.localUser.authenticated : " + Social.localUser.authenticated);

				Associate();
			}
		}
		else
		{
			new DialogTools(string.Empty, "GameCenterUnSign", DialogType.Alert);
		}
	}

	//GameCenter Associate
	void Associate()
	{
		// If the account already logs in with Apple, no server call is made and only the buttons
		// are refreshed.
		if (string.Compare(AccountManager.Instance.GetLoginType(), "apple", true) == 0)
		{
			RefreshLoginState();
			return;
		}

		// The callback does not inspect the response; it refreshes the buttons and shows the
		// dialog whatever comes back.
		CServer.Instance.User.AssociateSNS("apple", Social.localUser.id, delegate (CResponse r)
		{
			RefreshLoginState();

			new DialogTools("Associate", "AssociatedSNS", DialogType.Alert);
		});
	}

	public void Dissociate()
	{
		CServer.Instance.User.DissociateSNS("apple", Social.localUser.id, delegate (CResponse r)
		{
			RefreshLoginState();

			new DialogTools("Dissociate", "DissociatedSNS", DialogType.Alert);
		});
	}

	/// <summary>
	/// Popping before destroying keeps the back-button stack matched with the push done in Start.
	/// </summary>
	public void Close()
	{
		BackButtonManager.Instance.PopPopup();
		Destroy(this.gameObject);
	}
}
