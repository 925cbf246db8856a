using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// One MonoBehaviour of each kind for the app's life: Instance returns the live one, or makes it on
	/// its own object, kept across scene loads. Pausing the app calls Save, resuming calls RefreshPause,
	/// and quitting calls Save and then AppIsQuiting.
	/// </summary>
	public class WelrinorSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		// Subclasses declare no Awake, so this one always runs.
		void Awake()
		{
			instance = this as T;
			DontDestroyOnLoad(gameObject);
		}

		void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				Save();
			}
			else
			{
				RefreshPause();
			}
		}

		void OnApplicationQuit()
		{
			Save();
			AppIsQuiting();
		}

		protected virtual void RefreshPause()
		{
		}

		protected virtual void Save()
		{
		}

		protected virtual void AppIsQuiting()
		{
		}
	}
}
