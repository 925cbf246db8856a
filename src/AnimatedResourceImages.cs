/*
 * Cycles the Image's override sprite through resourcePath joined with each file name in turn,
 * about every half second. This runs while the object is enabled and wraps back to the first name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Welrinor;

public class AnimatedResourceImages : MonoBehaviour {
	public string resourcePath;
	public string[] fileNames;

	private Image myImg;

	void Awake() {
		myImg = GetComponent<Image>();
	}

	void OnEnable() {
		if(!string.IsNullOrEmpty(resourcePath) && fileNames != null && fileNames.Length > 0) {
			StartCoroutine(Animate());
		}
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	IEnumerator Animate() {
		int i = 0;
		float lastTime = Time.realtimeSinceStartup;
		while(true) {
			myImg.overrideSprite = WelrinorSingleton<ResourceLoader>.Instance.GetSprite(resourcePath + fileNames[i]);

			// Real time since startup is not affected by the time scale, so frames keep changing
			// while the game is paused with a time scale of zero.
			while((Time.realtimeSinceStartup - lastTime) < 0.5f) {
				yield return null;
			}
			lastTime = Time.realtimeSinceStartup;

			i = (i + 1) % fileNames.Length;
		}
	}
}
