using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// One MonoBehaviour of each kind for the app's life: a WelrinorSingletonSafe kept across scene
	/// loads. Pausing the app calls Save, resuming calls RefreshPause, and quitting calls Save and
	/// then AppIsQuiting.
	/// </summary>
	public class WelrinorSingleton<T> : WelrinorSingletonSafe<T> where T : MonoBehaviour
	{
		// Subclasses declare no Awake, so this one always runs.
		new void Awake()
		{
			base.Awake();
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
