/*
 * Build makes each dialog from new GameObjects: a View (or WelrinorPackDialogUI, which the type
 * constraint requires to be a View), parented to the given CanvasGroup or to this object, holding
 * Title and Message texts, an Icon image and one Button per label. Every button's click calls
 * View.Close with its label, or null for the close button, which destroys the dialog and raises
 * Closed. Callers attach their handlers through the returned IWelrinorDialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
	/// <summary>
	/// Shows dialogs: a title, a message, an icon, one button per label and, when closable, a close
	/// button. Any button closes the dialog. Each dialog also logs one line, so a run shows it.
	/// </summary>
	public class WelrinorDialog : WelrinorSingletonSafe<WelrinorDialog>
	{
		public const string CLOSE = "Close";

		/// <summary>
		/// One dialog on screen.
		/// </summary>
		public class View : MonoBehaviour, IWelrinorDialog
		{
			/// <summary>
			/// The empty starting handler lets Close raise Closed with no subscriber and no null
			/// check.
			/// </summary>
			public event Action<string> Closed = delegate {};

			public void SubscribeClosed(Action<string> closed)
			{
				Closed += closed;
			}

			public void Close(string buttonText)
			{
				// Unity destroys the object at the end of the frame, so Closed handlers still run
				// with the dialog present.
				Destroy(gameObject);
				Closed(buttonText);
			}
		}

		public IWelrinorDialog Show(string text, string title, string[] buttons = null, bool closable = true, Sprite icon = null, CanvasGroup parent = null)
		{
			return Build<View>(title, text, icon, buttons, closable, parent);
		}

		public IWelrinorDialog ShowBoost(WelrinorPackDialogUI.Theme theme, Sprite icon, string message, BillingManager.Currency reward, string title, string buyText)
		{
			var pack = Build<WelrinorPackDialogUI>(title, message, icon, new string[] { buyText }, true, null);
			// The reward line is Currency.ToString, e.g. "Gold 0, Arrow 2, Bomb 1, Magic 0".
			AddText(pack.transform, "Reward", reward.ToString());
			WelrinorLog.Info("Pack dialog: " + theme + ", reward: " + reward);
			return pack;
		}

		private T Build<T>(string title, string message, Sprite icon, string[] buttons, bool closable, CanvasGroup parent) where T : View
		{
			var dialog = new GameObject("Dialog").AddComponent<T>();
			dialog.transform.SetParent(parent != null ? parent.transform : transform, false);
			AddText(dialog.transform, "Title", title);
			AddText(dialog.transform, "Message", message);
			var image = new GameObject("Icon").AddComponent<Image>();
			image.transform.SetParent(dialog.transform, false);
			image.sprite = icon;
			// A null array gives no labelled buttons; copying it keeps the added CLOSE label out
			// of the caller's array.
			var labels = new List<string>(buttons ?? new string[0]);
			foreach (string label in labels)
			{
				AddButton(dialog, label, label);
			}
			if (closable)
			{
				// The close button reports null rather than its label, so a handler can tell it
				// from a labelled button even one also called "Close".
				AddButton(dialog, CLOSE, null);
				labels.Add(CLOSE);
			}
			WelrinorLog.Info("Dialog: [" + title + "] " + message + " (buttons: " + string.Join(", ", labels) + ")");
			return dialog;
		}

		private static void AddText(Transform parent, string name, string text)
		{
			var t = new GameObject(name).AddComponent<Text>();
			t.transform.SetParent(parent, false);
			t.text = text;
		}

		private static void AddButton(View dialog, string name, string closedWith)
		{
			var button = new GameObject(name).AddComponent<Button>();
			button.transform.SetParent(dialog.transform, false);
			AddText(button.transform, "Label", name);
			// Each listener captures its own dialog and closedWith, so every button closes only
			// its own dialog with its own value.
			button.onClick.AddListener(() => dialog.Close(closedWith));
		}
	}
}
