/// <summary>
/// None is 0 and the default. COUNT equals the number of members before it (11).
/// </summary>
public enum LocaleCode
{
	None,
	en,
	jp,
	kr,
	cn,
	ru,
	es,
	fr,
	tu,
	po,
	ge,
	COUNT
}
