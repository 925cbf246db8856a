/*
 * Dates go in as round-trip text in the invariant culture and come back with their UTC or local
 * kind kept; bools go in as the ints 1 and 0.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// Dates and bools kept in PlayerPrefs.
	/// </summary>
	public static class WelrinorPlayerPrefs
	{
		public static DateTime GetDate(string key, DateTime defaultValue)
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return defaultValue;
			}
			// Only a missing key gives defaultValue; a stored value that is not a date string
			// makes Parse throw.
			return DateTime.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		public static void SetDate(string key, DateTime value)
		{
			PlayerPrefs.SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			// Any stored number other than 1, for instance 2, reads as false.
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}

		public static void SetBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	}
}
