/// <summary>
/// Enumerates five accessory kinds, ATK through ALL, valued 0 to 4.
/// </summary>
public enum accessoryType
{
	ATK,
	HP,
	BATK,
	CRT,
	ALL
}
