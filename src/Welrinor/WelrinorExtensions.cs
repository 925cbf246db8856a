using System;
using System.Globalization;

namespace Welrinor
{
	public static class WelrinorExtensions
	{
		/// <summary>
		/// Cuts the string to at most maxLength characters; null stays null.
		/// </summary>
		public static string TruncateMaxLength(this string value, int maxLength)
		{
			if (value == null || value.Length <= maxLength)
			{
				return value;
			}
			return value.Substring(0, maxLength);
		}

		/// <summary>
		/// The date in UTC, e.g. "2024-03-05 14:30:00Z".
		/// </summary>
		public static string ToWelrinorUtcString(this DateTime value)
		{
			return value.ToUniversalTime().ToString("u", CultureInfo.InvariantCulture);
		}
	}
}
