/*
 * Tests small UI behaviours built in code: spacing, real-time frame animation, delayed disabling,
 * scene survival, drag and drop, touch inertia, truncation, size tweens, nested time stops, button
 * locks and tween delays and fades. Objects start inactive where fields must be set before their
 * components wake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class UiHelperTests : GameTest
{
	/// <summary>
	/// Creates a named object under an optional parent, keeping local values, and adds the
	/// component.
	/// </summary>
	static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void SpacingFollowsTheActiveChildrenAFrameLater()
	{
		var list = new GameObject("list");
		list.SetActive(false);
		var spacing = list.AddComponent<AdjustSpcacing>();
		for (int i = 0; i < 6; i++)
		{
			Make<Text>("row" + i, list.transform);
		}
		list.SetActive(true);
		// Spacing is still 0 right after activation and is set one frame later: 10 with six active
		// rows and 30 with five.
		Assert.Equal(0, spacing.vertGroup.spacing);
		Host.Frame();
		Assert.Equal(10, spacing.vertGroup.spacing);
		Host.Find("row0").SetActive(false);
		list.SetActive(false);
		list.SetActive(true);
		Host.Frame();
		Assert.Equal(30, spacing.vertGroup.spacing);
	}

	[Fact]
	public void FramesAnimateOnRealTimeAndDelayedDisableAndDoNotDestroy()
	{
		var go = new GameObject("anim");
		go.SetActive(false);
		var anim = go.AddComponent<AnimatedResourceImages>();
		anim.resourcePath = "frames/";
		anim.fileNames = new[] { "a", "b" };
		go.AddComponent<Image>();
		go.SetActive(true);
		// At a zero time scale the frame still changes within 0.6 s, so the animation runs on
		// unscaled time. Once disabled, the frame stays put.
		Time.timeScale = 0;
		Assert.Equal("frames/a", go.GetComponent<Image>().overrideSprite.name);
		Host.Run(0.6f);
		Assert.Equal("frames/b", go.GetComponent<Image>().overrideSprite.name);
		go.SetActive(false);
		Host.Run(0.6f);
		Assert.Equal("frames/b", go.GetComponent<Image>().overrideSprite.name);

		var shown = new GameObject("shown");
		shown.SetActive(false);
		var holder = new GameObject("holder");
		holder.SetActive(false);
		var delayed = holder.AddComponent<DelayedDisable>();
		delayed.delay = 1;
		delayed.toDisable = new[] { shown };
		// The time scale is still zero here. Enabling the holder turns the target on, and after
		// the one-second delay turns it off again.
		holder.SetActive(true);
		Assert.True(shown.activeSelf);
		Host.Run(1.1f);
		Assert.False(shown.activeSelf);

		// The time scale returns to 1 before the scene load; only the object with DoNotDestroy
		// survives it.
		Time.timeScale = 1;
		var kept = new GameObject("kept").AddComponent<DoNotDestroy>();
		var dropped = new GameObject("dropped");
		SceneManager.LoadScene(3);
		Host.Frame();
		Assert.True(kept != null);
		Assert.True(dropped == null);
	}

	[Fact]
	public void DraggingMakesAnIconAndDropTargetsHighlightAndReport()
	{
		var canvas = Make<Canvas>("canvas");
		var source = Make<DragMe>("source", canvas.transform);
		source.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(200, 100, TextureFormat.ARGB32, false), new Rect(0, 0, 200, 100), Vector2.zero, 100);
		var targetObject = new GameObject("target");
		targetObject.SetActive(false);
		targetObject.transform.SetParent(canvas.transform, false);
		var target = targetObject.AddComponent<DropGameObj>();
		target.containerImage = targetObject.AddComponent<Image>();
		targetObject.SetActive(true);
		var events = new List<string>();
		target.objectEntered += d => events.Add("entered " + d.name);
		target.objectExited += d => events.Add("exited " + d.name);
		target.objectDropped += d => events.Add("dropped " + d.name);
		var data = new PointerEventData { pointerDrag = source.gameObject, position = new Vector2(10, 20) };

		// Begin drag creates an icon at half the sprite size, so 200x100 gives 100x50, and
		// dragging moves it to the pointer.
		source.OnBeginDrag(data);
		var icon = Host.Find("icon");
		Assert.Equal(new Vector2(100, 50), icon.GetComponent<RectTransform>().sizeDelta);
		source.OnDrag(new PointerEventData { pointerDrag = source.gameObject, position = new Vector2(30, 40) });
		Assert.Equal(30, icon.transform.position.x);
		// Entering tints the container to yellow's blue channel, and the drop restores blue to 1.
		// Each enter, exit and drop raises its event with the dragged object.
		target.OnPointerEnter(data);
		Assert.Equal(Color.yellow.b, target.containerImage.color.b);
		target.OnPointerExit(data);
		target.OnPointerEnter(data);
		target.OnDrop(data);
		Assert.Equal(1f, target.containerImage.color.b);
		source.OnEndDrag(data);
		Assert.True(icon == null);
		Assert.Equal(new[] { "entered source", "exited source", "entered source", "dropped source" }, events);
	}

	[Fact]
	public void ATouchScrollsAndSlowsToAStop()
	{
		var scroller = Make<TouchScroller>("scroller");
		scroller.inertiaDuration = 1;
		Host.Frame();
		// A touch moving 10 up scrolls by -10. After release the scroll keeps going the same way,
		// and with one second of inertia it has stopped by 1.5 s.
		Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 100), deltaPosition = new Vector2(0, 10) });
		Host.Frame();
		Assert.Equal(-10, scroller.scrollPosition.y);
		Input.touches[0] = new Touch { phase = TouchPhase.Ended, position = new Vector2(100, 100) };
		Host.Frame();
		Input.touches.Clear();
		Host.Frame();
		float afterOne = scroller.scrollPosition.y;
		Assert.True(afterOne < -10);
		Host.Run(1.5f);
		float stopped = scroller.scrollPosition.y;
		Host.Run(0.5f);
		Assert.Equal(stopped, scroller.scrollPosition.y);

		// With the static Enabled flag off, a touch leaves the position unchanged.
		TouchScroller.Enabled = false;
		Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 100), deltaPosition = new Vector2(0, 10) });
		Host.Frame();
		TouchScroller.Enabled = true;
		Assert.Equal(stopped, scroller.scrollPosition.y);
	}

	[Fact]
	public void TextIsCutAtAWordAndSizesTween()
	{
		var go = new GameObject("name");
		go.SetActive(false);
		go.AddComponent<Text>().text = "Bubble Bird Champion";
		go.AddComponent<TruncateName>();
		go.SetActive(true);
		// TruncateName cuts at a word on enable, but SetText shows text with trailing spaces
		// unchanged.
		Assert.Equal("Bubble Bird", go.GetComponent<Text>().text);
		go.GetComponent<TruncateName>().SetText("Hello world        ");
		Assert.Equal("Hello world        ", go.GetComponent<Text>().text);

		var tween = Make<TweenSize>("panel");
		tween.start = 0;
		tween.final = 200;
		tween.time = 1;
		tween.toTween = TweenSize.ToTween.Height;
		// Show(true) returns the tween time of 1. At zero time scale the height has moved by 0.5 s
		// and reaches 200 by 1.1 s, while Hide snaps it back at once.
		Assert.Equal(1f, tween.Show(true));
		Time.timeScale = 0;
		Host.Run(0.5f);
		Assert.NotEqual(0, tween.GetComponent<RectTransform>().sizeDelta.y);
		Host.Run(0.6f);
		Assert.Equal(200, tween.GetComponent<RectTransform>().sizeDelta.y);
		tween.Hide();
		Assert.Equal(0, tween.GetComponent<RectTransform>().sizeDelta.y);

		// Hide on an object whose Awake has not run yet.
		var hidden = new GameObject("hidden");
		hidden.SetActive(false);
		var early = hidden.AddComponent<TweenSize>();
		early.start = 5;
		early.Hide();
		// The RectTransform still ends up at the start value of 5.
		Assert.Equal(5, hidden.GetComponent<RectTransform>().sizeDelta.x);
	}

	[Fact]
	public void TimeStopsNestAndButtonsLockForTheirTime()
	{
		var scalor = WelrinorSingleton<TimeScalor>.Instance;
		Time.timeScale = 0.5f;
		// StopTime calls nest: after two stops, one StartTime keeps time at 0, and the second
		// restores the 0.5 scale set before.
		scalor.StopTime();
		scalor.StopTime();
		Assert.True(scalor.IsPaused);
		scalor.StartTime();
		Assert.Equal(0f, Time.timeScale);
		scalor.StartTime();
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(scalor.IsPaused);
		Time.timeScale = 1;

		var button = Make<LeaderboardButton>("button");
		button.time = 2;
		int clicks = 0;
		button.GetComponent<Button>().onClick.AddListener(() => clicks++);
		// FireClick runs the click once and locks the button for its 2-second time.
		button.FireClick();
		Assert.False(button.IsInteractable);
		Host.Run(2.1f);
		Assert.True(button.IsInteractable);
		Assert.Equal(1, clicks);

		var tween = WelrinorSingleton<WelrinorTween>.Instance;
		var done = new List<string>();
		// DelayFrame and DelayEndFrame both run within the next frame, in that order. The 1-second
		// Delay and the fade to 0 over one second are done by 1.2 s.
		tween.Delay(1, () => done.Add("delay"));
		tween.DelayFrame(() => done.Add("frame"));
		tween.DelayEndFrame(() => done.Add("end"));
		var group = Make<CanvasGroup>("group");
		tween.CrossFadeAlpha(group, 0, 1);
		Host.Frame();
		Assert.Equal(new[] { "frame", "end" }, done);
		Host.Run(1.2f);
		Assert.Equal("delay", done[2]);
		Assert.Equal(0f, group.alpha);

		// Stop, which a new fade calls first, ends the fade still running.
		tween.CrossFadeAlpha(group, 1, 2);
		Host.Run(0.2f);
		// Fading from 0 to 1 over 2 s, alpha is about 0.1 at 0.2 s; after Stop it stays below 0.2
		// a second later.
		tween.Stop();
		Host.Run(1);
		Assert.True(group.alpha < 0.2f);
	}
}
