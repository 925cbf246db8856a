/*
 * Turns a drag inside a screen-fraction rectangle into a scrollPosition offset, then keeps it
 * moving with decaying inertia after the finger lifts. Update runs one state machine per frame. A
 * moving touch inside the area subtracts the touch delta. The touch end computes a velocity.
 * Frames without a touch apply that velocity until inertiaDuration has passed. FlipSpeed compares
 * the current, pre-step and previous-frame positions to reverse or scale the velocity. The static
 * Enabled flag is shared by every instance.
 */
using System.Runtime;
using UnityEngine;

public class TouchScroller : MonoBehaviour
{
	public static bool Enabled = true;
	bool prevEnabled = true;


	[HideInInspector]
	public Vector2 scrollPosition = Vector2.zero;
	public Vector2 pivot = Vector2.zero;
	public float width = 1.0f;
	public float height = 1.0f;
	public float inertiaDuration = 5.0f;
	public float scrollSpeedFactor = 1f;
	public float flipSpeedRatio = 0.5f;

	float timeTouchPhaseEnded;

	float minDeltaTime = 0.00001f;

	Vector2 scrollVelocity = Vector2.zero;
	Vector2 preScrollPosition = Vector2.zero;
	Vector2 preFrameScrollPosition = Vector2.zero;

	float prevTime;
	bool moved;

	#region overrides
	void Update()
	{
		// While disabled, scroll state is frozen, and prevEnabled makes the log fire only on the
		// first disabled frame.
		if (!Enabled) {
			if (this.prevEnabled != Enabled) {
				WelrinorLog.Info (" Touch Scroller activated : " + Enabled);
				this.prevEnabled = Enabled;
			}
			return;
		}
		this.prevEnabled = Enabled;

		if (WelrinorTouchInput.IsTouch())
		{
			scrollVelocity = Vector2.zero;

			bool touchInsideList = IsTouchInsideList(WelrinorTouchInput.GetTouchPosition());

			if (WelrinorTouchInput.IsTouchMoved() && touchInsideList)
			{
				moved = true;
				preScrollPosition = scrollPosition;
				// Subtracting the delta moves the content with the finger; prevTime stamps the
				// last move for the release velocity.
				scrollPosition -= WelrinorTouchInput.GetTouchDelta();
				prevTime = Time.unscaledTime;
			} 
			else if (WelrinorTouchInput.IsTouchEnded() && moved)
			{
				if (FlipSpeed())
				{
					WelrinorLog.Dbg ("Flipping X while ending: " + Time.unscaledDeltaTime);
					scrollVelocity = scrollSpeedFactor * flipSpeedRatio * (scrollPosition - preFrameScrollPosition) / Mathf.Max(minDeltaTime, Time.unscaledDeltaTime);					
				}
				else
				{					
					// Example: with scrollSpeedFactor 1, a 12-unit last step made 0.05 s before
					// release gives 240 units/s. Mathf.Max with minDeltaTime keeps a zero interval
					// from dividing by zero.
					scrollVelocity = scrollSpeedFactor * (scrollPosition - preScrollPosition) / Mathf.Max(minDeltaTime, Time.unscaledTime - prevTime);					
				}

				timeTouchPhaseEnded = Time.unscaledTime;
			}
			else
			{
				moved = false;
			}
		}
		else if (moved && scrollVelocity != Vector2.zero)
		{
			// t grows from 0 to 1 over inertiaDuration, for example 0.5 at 2.5 s when the duration
			// is 5. Lerping the current velocity toward zero by t every frame compounds, so speed
			// falls faster than linearly.
			float t = (Time.unscaledTime-timeTouchPhaseEnded) / inertiaDuration;
			scrollVelocity.x = Mathf.Lerp(scrollVelocity.x, 0f, t);
			scrollVelocity.y = Mathf.Lerp(scrollVelocity.y, 0f, t);

			if (FlipSpeed())
			{
				scrollVelocity = -flipSpeedRatio * scrollVelocity;
			}
			preScrollPosition = scrollPosition;
			scrollPosition += scrollVelocity * Time.unscaledDeltaTime;

			if (t >= 1.0f)
			{
				scrollVelocity = Vector2.zero;
				moved = false;
			}
		}

		preFrameScrollPosition = scrollPosition;
	}
	bool IsTouchInsideList(Vector2 touchPos)
	{
		Vector2 touchPosition = new Vector2(touchPos.x, Screen.height - touchPos.y);
		// pivot, width and height are screen fractions. The touch y is mirrored against
		// Screen.height first. For example, pivot.y 0.2 and height 0.5 on a 1000-pixel screen
		// accept mirrored y from 200 to 700.
		Rect scrollerScreenRect = new Rect(pivot.x * Screen.width, pivot.y * Screen.height, width * Screen.width, height * Screen.height);
		return scrollerScreenRect.Contains(touchPosition);
	}

	bool FlipSpeed()
	{
		// scrollPosition equals the pre-step value yet differs from where the last frame ended;
		// Update itself never changes it in between, so this means other code changed
		// scrollPosition since then.
		return scrollPosition == preScrollPosition && preScrollPosition != preFrameScrollPosition;
	}
	#endregion overrides
}
