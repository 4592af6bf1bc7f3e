namespace Shield.Account
{
    /// <summary>
    /// PlayerPrefs keys of the login identity kept on the device.
    /// </summary>
    public static class PrefsKey
    {
        public const string LoginType = "loginType";
        public const string UserId = "userId";
        public const string DeviceId = "deviceId";
        public const string Nickname = "nickname";
    }
}
