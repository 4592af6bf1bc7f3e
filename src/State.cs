/// <summary>
/// An on/off option value, stored in PlayerPrefs by name.
/// </summary>
public enum State
{
    ON,
    OFF,
}
