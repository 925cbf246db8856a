/*
 * Only touch 0 is read, so other fingers are ignored, and a cancelled touch counts as ended; each
 * query checks touchCount first, so with no touch the answers are false or Vector2.zero rather
 * than a failing GetTouch.
 */
using UnityEngine;

/// <summary>
/// The first touch on the screen.
/// </summary>
public static class WelrinorTouchInput
{
	public static bool IsTouch()
	{
		return Input.touchCount > 0;
	}

	public static bool IsTouchMoved()
	{
		return IsTouch() && Input.GetTouch(0).phase == TouchPhase.Moved;
	}

	public static bool IsTouchEnded()
	{
		return IsTouch() && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled);
	}

	public static Vector2 GetTouchPosition()
	{
		return IsTouch() ? Input.GetTouch(0).position : Vector2.zero;
	}

	public static Vector2 GetTouchDelta()
	{
		return IsTouch() ? Input.GetTouch(0).deltaPosition : Vector2.zero;
	}
}
