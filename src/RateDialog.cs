/*
 * Hides the assigned RateDialogUI object at Start and shows it when Prompt is called; both steps
 * do nothing if content is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class RateDialog : WelrinorSingletonSafe<RateDialog> {

	public RateDialogUI content;

	// Use this for initialization
	void Start () {
		if(content != null && content.gameObject != null)
			content.gameObject.SetActive(false);
	}

	public void Prompt () {
		if(content != null && content.gameObject != null)
			content.gameObject.SetActive(true);
	}
}
