using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// A singleton that belongs to a scene (dialogs, the buy dialog, the ads state): the scene's own
	/// object registers itself, and Instance makes one on its own object when there is none.
	/// </summary>
	public class WelrinorSingletonSafe<T> : MonoBehaviour where T : MonoBehaviour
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
		protected void Awake()
		{
			instance = this as T;
		}
	}
}
