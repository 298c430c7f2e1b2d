/*
 * Adds TruncateLongString, which keeps at most maxLength leading characters and maps null to an
 * empty string.
 */
using System;

public static class Extensions
{
	public static string TruncateLongString(this string str, int maxLength)
	{
		return str == null 
			? string.Empty 
			: str.Substring(0, Math.Min(str.Length, maxLength));
	}
}
