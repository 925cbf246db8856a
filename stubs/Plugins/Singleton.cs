// Stand-in for Stan's Assets' SA.Pattern.Singleton: one MonoBehaviour of each kind, made on first
// use and kept across scene loads. Also the small plug-ins that are only such a singleton:
// UnbiasedTime (the device clock here) and UniRate (the rating prompt).
using System;
using UnityEngine;

namespace SA.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T made;

		public static T Instance
		{
			get
			{
				if (made == null)
				{
					made = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(made.gameObject);
				}
				return made;
			}
		}

		public static T instance
		{
			get { return Instance; }
		}

		public static bool HasInstance
		{
			get { return made != null; }
		}
	}
}

public class UnbiasedTime : SA.Pattern.Singleton<UnbiasedTime>
{
	public DateTime Now()
	{
		return DateTime.Now;
	}
}

public class UniRate : SA.Pattern.Singleton<UniRate>
{
	string RatedKey
	{
		get { return "UniRate.rated." + applicationVersion; }
	}

	public string applicationVersion
	{
		get { return Application.version; }
	}

	public bool ratedThisVersion
	{
		get { return PlayerPrefs.GetInt(RatedKey, 0) == 1; }
		set { PlayerPrefs.SetInt(RatedKey, value ? 1 : 0); }
	}

	public bool ShouldPromptForRating()
	{
		return !ratedThisVersion;
	}

	public void OpenRatePage()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
	}
}
