using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace Welrinor
{
	/// <summary>
	/// JSON through Newtonsoft.Json. Lists and objects read from JSON replace the ones a constructor
	/// made, so a served list is not added to a default one.
	/// </summary>
	public static class WelrinorJsonConvert
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}

		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		/// <summary>
		/// Reads the JSON kept under key in ObscuredPrefs; a missing or unreadable value gives
		/// defaultValue.
		/// </summary>
		public static T DeserializeObscuredPrefs<T>(string key, T defaultValue = default(T))
		{
			string json = ObscuredPrefs.GetString(key, string.Empty);
			if (string.IsNullOrEmpty(json))
			{
				return defaultValue;
			}
			try
			{
				return Deserialize<T>(json);
			}
			catch (Exception e)
			{
				WelrinorLog.Warn("Unreadable " + key + ": " + e.Message);
				return defaultValue;
			}
		}

		/// <summary>
		/// Leaves null values out.
		/// </summary>
		public static string SerializeObjectIgnoreNull(object value, Formatting formatting, string dateFormat = null)
		{
			return JsonConvert.SerializeObject(value, formatting, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
		}

		public static void PopulateObject(string json, object target)
		{
			JsonConvert.PopulateObject(json, target, settings);
		}
	}
}
