/// <summary>
/// Enumerates two wrap modes, Once and Loop, valued 0 and 1.
/// </summary>
public enum AEWrapMode
{
    Once,
    Loop
}
