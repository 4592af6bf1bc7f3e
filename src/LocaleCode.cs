/// <summary>
/// None is 0 and the default. COUNT equals the number of members before it (11). No (after
/// COUNT) means no default locale is configured.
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
	COUNT,
	No
}
