using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
	/// <summary>
	/// Base of the button scripts: Awake takes the Button beside it and sends its clicks to OnClick.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class WelrinorButtonBase : MonoBehaviour
	{
		protected Button button;

		protected virtual void Awake()
		{
			button = GetComponent<Button>();
			button.onClick.AddListener(OnClick);
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnClick()
		{
		}
	}
}
