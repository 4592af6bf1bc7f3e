/*
 * Enumerates four share dialog modes with explicit values 0 (AUTOMATIC) to 3 (FEED).
 */
namespace Facebook.Unity
{
    public enum ShareDialogMode
    {
        AUTOMATIC = 0,
        NATIVE = 1,
        WEB = 2,
        FEED = 3
    }
}
