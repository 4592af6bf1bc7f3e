using UnityEngine;
using Shield.Account;

/// <summary>
/// Holds the logged-in account and the login identity kept on the device (PlayerPrefs):
/// login type ("none", "google", "apple"), user ID, device ID.
/// </summary>
public class AccountManager
{
    private static AccountManager instance;

    public static AccountManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AccountManager();
            }
            return instance;
        }
    }

    public Account Account { get; private set; }

    public bool isLogined { get; private set; }

    private AccountManager()
    {
        Account = new Account();
    }

    /// <summary>
    /// Called after a successful login reply. Another user than the one held gets a fresh
    /// account; a session renewal of the same user keeps the loaded data.
    /// </summary>
    public void Login()
    {
        string userId = GetUserID();
        if (!string.IsNullOrEmpty(Account.userId) && Account.userId != userId)
        {
            Account = new Account();
        }
        Account.userId = userId;
        string nickname = PlayerPrefs.GetString(PrefsKey.Nickname, string.Empty);
        if (string.IsNullOrEmpty(Account.nickname) && !string.IsNullOrEmpty(nickname))
        {
            Account.SetNickname(nickname);
        }
        isLogined = true;
    }

    public string GetLoginType()
    {
        string loginType = PlayerPrefs.GetString(PrefsKey.LoginType, "none");
        return string.IsNullOrEmpty(loginType) ? "none" : loginType;
    }

    public void SaveLoginType(string loginType)
    {
        PlayerPrefs.SetString(PrefsKey.LoginType, loginType);
    }

    /// <summary>
    /// The ID sent as loginId: the device ID for "none", the platform player ID otherwise.
    /// </summary>
    public string GetLoginId()
    {
        if (string.Compare(GetLoginType(), "none", true) == 0)
        {
            return GetDeviceID();
        }
        if (Social.localUser != null && !string.IsNullOrEmpty(Social.localUser.id))
        {
            return Social.localUser.id;
        }
        return string.Empty;
    }

    public string GetUserID()
    {
        return PlayerPrefs.GetString(PrefsKey.UserId, string.Empty);
    }

    /// <summary>
    /// An empty nickname keeps the stored one (login replies carry none).
    /// </summary>
    public void SaveUserID(string userId, string nickname)
    {
        PlayerPrefs.SetString(PrefsKey.UserId, userId ?? string.Empty);
        if (!string.IsNullOrEmpty(nickname))
        {
            PlayerPrefs.SetString(PrefsKey.Nickname, nickname);
        }
    }

    public string GetDeviceID()
    {
        return PlayerPrefs.GetString(PrefsKey.DeviceId, string.Empty);
    }

    public void SaveDeviceID(string deviceId)
    {
        PlayerPrefs.SetString(PrefsKey.DeviceId, deviceId ?? string.Empty);
    }

    public void DeleteDeviceID()
    {
        PlayerPrefs.SetString(PrefsKey.DeviceId, string.Empty);
    }
}
