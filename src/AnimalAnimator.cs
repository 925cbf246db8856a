/*
 * Stops a sprite animation only on a chosen frame. A stop request triples the animator speed, and
 * the animator is disabled once the sprite name ends with spriteEnding.
 */
using UnityEngine;

[RequireComponent(typeof(Animator), typeof(SpriteRenderer))]
public class AnimalAnimator : MonoBehaviour {
	public Animals me;
	public string spriteEnding = "_0";

	private Animator anim;
	private SpriteRenderer sr;
	private bool stopPending = false;

	void Awake () {
		anim = GetComponent<Animator>();
		sr = GetComponent<SpriteRenderer>();
	}

	public void StartAnim() {
		stopPending = false;
		anim.enabled = true;
		anim.speed = 1;
	}

	public void StopAnim() {
		stopPending = true;
		anim.speed = 3;
	}

	private void StopNow() {
		anim.enabled = false;
	}

	void Update() {
		if(stopPending) {
			// This is checked every frame while a stop is pending, so the animation can pass the
			// target frame and wait for it to come round again.
			if(sr.sprite.name.EndsWith(spriteEnding)){
				stopPending = false;
				anim.speed = 1;
				StopNow();
			}
		}
	}
}
