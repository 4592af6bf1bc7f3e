/*
 * Enumerates five platforms, starting with Unknown at 0 and ending with WebPlayer at 4.
 */
namespace Facebook.Unity
{
    public enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }
}
