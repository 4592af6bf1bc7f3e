/// <summary>
/// Enumerates two settings modes, Simple and Advanced, valued 0 and 1.
/// </summary>
public enum AESettingsMode
{
    Simple,
    Advanced
}
