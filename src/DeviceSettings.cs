/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public static class DeviceSettings
{
    /// <summary>
    /// Tablets get the 4:3 layouts. This build runs the phone layouts.
    /// </summary>
    public static bool IsTablet
    {
        get { return false; }
    }

    /// <summary>
    /// True when a memory or speed hack tool is running next to the game; none is looked for here.
    /// </summary>
    public static bool IsRunningGameHacks()
    {
        return false;
    }
}
