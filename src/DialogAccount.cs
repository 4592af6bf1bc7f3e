/*
 * Runs the account popup in one of two modes: creating a new account from a nickname, or
 * continuing an existing one from an id and password. Init shows the matching panel and greys out
 * its confirm button, which the validate methods unlock as input changes. The new path sends
 * createAccount. The continue path asks the server for a device change and shows the returned
 * nickname and level; a second confirm then saves the returned user and device ids. Success and
 * close report through the two delegates and destroy the popup.
 */
using System;
using UnityEngine;
using System.Text;

public class DialogAccount : MonoBehaviour
{
	public delegate void AfterDelegate();

	public enum Type
	{
		New,
		Continue,
	}

	[SerializeField] private GameObject newParentObj;
	[SerializeField] private ExtButton newConfirmButton;

	[SerializeField] private GameObject continueParentObj;
	[SerializeField] private GameObject continueInput;
	[SerializeField] private GameObject continueConfirm;
	[SerializeField] private UIInput continueId;
	[SerializeField] private UIInput continuePassword;
	[SerializeField] private ExtButton continueConfirmButton;

	[SerializeField] private LeaderCharacterComponent leaderCharacter;
	[SerializeField] private UILabel nickname;
	[SerializeField] private UILabel rank;
	[SerializeField] private UILabel comment;
	public BoxCollider ConfirmButton;

	public AfterDelegate afterSuccessCall;
	public AfterDelegate afterCloseCall;

	private Type type;
	private CDeviceChangeReward deviceChangeReward;
	private CDeviceChangeReward rewardData;

	/// <summary>
	/// Clearing the continue fields here keeps its confirm button locked until ValidateContinue
	/// sees both of them filled.
	/// </summary>
	public void Init(Type type)
	{
		this.type = type;

		switch (type)
		{
			case Type.New:
				newParentObj.SetActive(true);
				continueParentObj.SetActive(false);
				GameButtons.SetButtonTouchable(newConfirmButton, false, Color.gray, true);
				break;

			case Type.Continue:
				newParentObj.SetActive(false);
				continueParentObj.SetActive(true);
				GameButtons.SetButtonTouchable(continueConfirmButton, false, Color.gray, true);
				continueId.value = string.Empty;
				continuePassword.value = string.Empty;
				break;
		}
	}

	/// <summary>
	/// Counts UTF-8 bytes, not characters, so 1 to 18 bytes pass: six Hangul syllables are 18 bytes
	/// and pass, seven are 21 and fail.
	/// </summary>
	public void ValidateNewNickname(string newNickname)
	{
		byte[] str = System.Text.UnicodeEncoding.UTF8.GetBytes(newNickname);
		if(str.Length > 0 && str.Length < 19)
		{
			GameButtons.SetButtonTouchable(newConfirmButton, true, Color.white, true);
		}
		else
		{
			GameButtons.SetButtonTouchable(newConfirmButton, false, Color.gray, true);
		}
	}

	public void GoNew(string newNickname)
	{
		// The collider is turned back on on the invalid paths and when the request fails. After a
		// successful request it stays off, which blocks a second create.
		ConfirmButton.enabled = false;
		if (string.IsNullOrEmpty(newNickname))
		{
			new Shield.Dialog.DialogTools(string.Empty, "InvalidNickname", Shield.Dialog.DialogType.Alert, (DialogBase.SelectOK)null, (DialogConfirm.SelectNO)null);
			ConfirmButton.enabled = true;
			return;
		}
		else if(!ValidateChecker.ValidateNickname(newNickname))
		{
			ConfirmButton.enabled = true;
			new Shield.Dialog.DialogTools(string.Empty, "InvalidNickname", Shield.Dialog.DialogType.Alert, (DialogBase.SelectOK)null, (DialogConfirm.SelectNO)null);
			Debug.Log("Nickname is invalid");
			return;
		}

		SoundManager.Instance.OKSoundPlay();

		// afterSuccessCall runs only when the response reports no error.
		CServer.Instance.createAccount(newNickname, AccountManager.Instance.GetLoginType(), AccountManager.Instance.GetLoginId(), 
		                               delegate(CResponse r)
		{
			if(r.isError == false)
			{
				Debug.Log("nickname: " + newNickname);
				if(afterSuccessCall != null)
				{
					afterSuccessCall();
				}
			}
			else
			{
				ConfirmButton.enabled = true;
			}
		});
	}

	/// <summary>
	/// Only checks that both fields are non-empty; no format is checked here.
	/// </summary>
	public void ValidateContinue()
	{
		if (continueId.value.Length > 0 && continuePassword.value.Length > 0)
		{
			GameButtons.SetButtonTouchable(continueConfirmButton, true, Color.white, true);
		}
		else
		{
			GameButtons.SetButtonTouchable(continueConfirmButton, false, Color.gray, true);
		}
	}

	/// <summary>
	/// On error nothing changes and the input panel stays up. On success the data FirstArrayData
	/// returns for "result" is mapped to CDeviceChangeReward, and the confirm panel replaces the
	/// input panel.
	/// </summary>
	public void ConfirmContinue()
	{
		CServer.Instance.User.DeviceChange(continueId.value, continuePassword.value, false, 
		                                   delegate (CResponse r) 
		{
			if (r.isError == false)
			{
				deviceChangeReward = new CDeviceChangeReward();
				
				LitJson.JsonData data = r.json.FirstArrayData("result");
				deviceChangeReward = LitJson.JsonMapper.ToObject<CDeviceChangeReward>(data.ToJson());

				rewardData = deviceChangeReward;

				nickname.text = deviceChangeReward.nickname;
				rank.text = deviceChangeReward.level.ToString();
				continueInput.SetActive(false);
				continueConfirm.SetActive(true);
			}
		});
    }

	/// <summary>
	/// Goes back to input without clearing the fields or the stored reward data.
	/// </summary>
	public void CancelContinue()
	{
		SoundManager.Instance.CancleSoundPlay();
		continueInput.SetActive(true);
		continueConfirm.SetActive(false);
	}

	public void GoContinue()
	{
		SoundManager.Instance.OKSoundPlay();
		BackButtonManager.Instance.PopPopup();

		// The confirm panel is shown only after a successful ConfirmContinue, so rewardData is set
		// here; otherwise the popup closes without saving anything.
		if (continueConfirm.activeSelf)
		{
			// 확인 버튼
			AccountManager.Instance.SaveUserID(rewardData.userId, rewardData.nickname);
			AccountManager.Instance.SaveDeviceID(rewardData.deviceId);

			if(afterSuccessCall != null)
			{
				afterSuccessCall();
            }

			Debug.Log("Continue");
        }

		Destroy(this.gameObject);
	}

	public void Close()
	{
		SoundManager.Instance.CancleSoundPlay();
		BackButtonManager.Instance.PopPopup();

		if(afterCloseCall != null)
		{
			afterCloseCall();
		}

		Destroy(this.gameObject);
	}
}
