/// <summary>
/// Web pages on the game server, appended to CServer.Instance.ServerURL.
/// </summary>
public static class WebViewURL
{
    public const string MAIN = "/web/notice";
    public const string RAIDSHOP = "/web/raidShop";
}
