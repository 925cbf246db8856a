using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
	/// <summary>
	/// A short message that shows for two seconds, and is logged.
	/// </summary>
	public class WelrinorToast : WelrinorSingletonSafe<WelrinorToast>
	{
		private const float SHOW_TIME = 2f;

		public void Show(string text)
		{
			var toast = new GameObject("Toast").AddComponent<Text>();
			toast.transform.SetParent(transform, false);
			toast.text = text;
			WelrinorLog.Info("Toast: " + text);
			LeanTween.delayedCall(toast.gameObject, SHOW_TIME, () => Destroy(toast.gameObject)).setUseEstimatedTime(true);
		}
	}
}
