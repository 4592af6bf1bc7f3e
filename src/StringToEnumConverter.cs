/*
 * Parses a string into enum type T by name or number through Enum.Parse.
 */
using System;

public static class StringToEnumConverter
{
	public static T Convert<T>(string value, bool ignoreCase = false)
	{
		return (T)Enum.Parse(typeof(T), value, ignoreCase);
	}
}
