/*
 * Fires a random Animator trigger, then reschedules itself after two to four seconds through
 * LeanTween on this object, looping while enabled.
 */
using UnityEngine;


[RequireComponent (typeof (Animator))]
public class RandomizeCharacterAnimator : MonoBehaviour {


	Animator anim;


	void Awake() {
		anim = GetComponentInChildren<Animator>();
	}


	void OnEnable() {
		// Cancels any pending call first, so re-enabling never runs two loops at once.
		OnDisable();
		RandomizeAnim();
	}


	void OnDisable() {
		LeanTween.cancel(gameObject);
	}


	void RandomizeAnim() {
		var action = Random.Range(0, 4);
		if (action == 0) {
			anim.SetTrigger("Walk");
		}
		else if (action == 1) {
			anim.SetTrigger("Normal");
		}
		else if (action == 2) {
			anim.SetTrigger("Win");
		}
		else if (action == 3) {
			anim.SetTrigger("Normal");
		}
		LeanTween.delayedCall(gameObject, Random.Range(2f, 4f), RandomizeAnim).setUseEstimatedTime(true);
	}



}
