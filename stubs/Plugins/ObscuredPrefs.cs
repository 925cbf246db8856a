// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: strings kept in UnityEngine.PlayerPrefs under
// a key of their own, base64-encoded so that they do not read as plain text in the prefs file.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static string Key(string key)
		{
			return "obscured." + key;
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(Key(key));
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			return HasKey(key) ? Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(Key(key)))) : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(Key(key), Convert.ToBase64String(Encoding.UTF8.GetBytes(value)));
		}
	}
}
