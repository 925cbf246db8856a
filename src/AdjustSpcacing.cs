/*
 * Sets the attached vertical layout group's spacing from how many direct children are active, one
 * frame after the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class AdjustSpcacing : MonoBehaviour {
	public VerticalLayoutGroup vertGroup;

	void Awake() {
		vertGroup = GetComponent<VerticalLayoutGroup>();
	}

	void OnEnable () {
		StartCoroutine(SetSpacing());
	}

	IEnumerator SetSpacing() {
		// Waiting a frame lets children switched on or off during the same enable be counted in
		// their final state.
		yield return null;
		vertGroup.spacing = GetSpacing();
	}

	float GetSpacing() {
		int count = 0;
		foreach (Transform child in transform) {
			if(child.gameObject.activeSelf) {
				count++;
			}
		}

		// One to five active children give 30, six give 10, and none or seven and more give 0.
		switch(count) {
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				return 30;
			case 6:
				return 10;
			default:
				return 0;
		}
	}
}
