/*
 * Animates one dimension of a RectTransform's size with LeanTween: Show runs start to final and
 * Hide runs final to start. Both first cancel every tween on this GameObject, so a new call
 * replaces a running one. Both return the duration the caller can wait for, or 0 when not
 * animated. Initialize snaps the size to start.
 */
using UnityEngine;

public class TweenSize : MonoBehaviour
{
	public enum ToTween{
		Width,
		Height
	}
	public int final;
	public int start;
	public float time;
	public ToTween toTween;
	public bool tweenOnEnable;
	
	/// <summary>
	/// Cached in Awake. Show and Hide call Awake again if it is still null, so they also work before Awake
	/// has run.
	/// </summary>
	RectTransform rt;

	public void Awake(){
		rt = GetComponent<RectTransform>();
	}

	void OnEnable ()
	{
		if (tweenOnEnable) {
			this.Show (true);
		}	
	}

	public void Initialize(){
		this.Awake();
		this.SetVal(this.start);
	}

	public void ShowAnimated (){
		Show (true);
	}

	public void HideAnimated (){
		Hide (true);
	}

	void SetVal(float val){
		if (this != null) {
			// Only the selected axis of sizeDelta changes; the other axis keeps its current value.
			if (this.toTween == ToTween.Width) {
				rt.sizeDelta = new Vector2 (val, rt.sizeDelta.y);				
			} else if (this.toTween == ToTween.Height) {
				rt.sizeDelta = new Vector2 (rt.sizeDelta.x, val);
			}
		}
	}

	public float Show(bool animate = false){
		LeanTween.cancel (this.gameObject);
		if (rt == null) {
			this.Awake();
		}
		if (animate) {
			LeanTween.value (this.gameObject, (val) => { SetVal (val); }, this.start, this.final, this.time)
				.setUseEstimatedTime (true)
				.setEase (LeanTweenType.easeSpring);
			return this.time;
		} else {
			this.SetVal(this.final);
		}
		return 0f;
	}

	public float Hide(bool animate = false){
		LeanTween.cancel (this.gameObject);
		if (rt == null) {
			this.Awake();
		}
		if (animate) {
			LeanTween.value (this.gameObject, (val) => { SetVal (val); }, this.final, this.start, this.time)
				.setUseEstimatedTime (true)
				.setEase (LeanTweenType.easeSpring);
			return this.time;
		}
		else {
			this.SetVal(this.start);
		}
		return 0f;
	}
}
