/*
 * Keeps a sibling UI Text shortened to MAX_WIDTH with WelrinorStringLib.Truncate, reapplying it on
 * enable and on every SetText call.
 */
using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
public class TruncateName : MonoBehaviour
{
	UnityEngine.UI.Text text;
	public int MAX_WIDTH = 13;

	void Awake ()
	{
		text = GetComponent<UnityEngine.UI.Text> ();
	}

	void OnEnable ()
	{
		Refresh ();
	}

	public void SetText (string text)
	{
		this.text.text = text;
		Refresh ();
	}

	public void Refresh ()
	{
		text.text = WelrinorStringLib.Truncate (text.text, MAX_WIDTH);
	}
}
