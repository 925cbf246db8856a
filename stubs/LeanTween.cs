// Stand-in for the LeanTween plug-in: delayed calls and float tweens driven by the engine
// stand-in's frame loop, on scaled time unless setUseEstimatedTime(true) asks for real time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps tweens in one static list that Host's Updating event advances each frame after Update. A
/// tween whose owner is destroyed is dropped, and Host.Reset clears the list. Only linear and
/// spring eases exist, and ids come from a counter.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeSpring
}

public class LTDescr
{
	static int lastId;

	public int id { get; private set; } = ++lastId;

	internal GameObject owner;
	internal float delay;
	internal float time;
	internal float elapsed;
	internal float from;
	internal float to;
	internal bool useEstimatedTime;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;
	internal Action<float> onUpdate;

	public LTDescr setUseEstimatedTime(bool useEstimatedTime)
	{
		this.useEstimatedTime = useEstimatedTime;
		return this;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	// The spring overshoots and settles on the end value.
	internal float Value(float t)
	{
		if (ease == LeanTweenType.easeSpring)
		{
			t = (MathF.Sin(t * MathF.PI * (0.2f + 2.5f * t * t * t)) * MathF.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		}
		return from + (to - from) * t;
	}
}

public class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween()
	{
		Host.Updating += Update;
		Host.Resetting += tweens.Clear;
	}

	static LTDescr Add(LTDescr d)
	{
		tweens.Add(d);
		return d;
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(new LTDescr { delay = delayTime, onComplete = callback });
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Add(new LTDescr { owner = gameObject, delay = delayTime, onComplete = callback });
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(new LTDescr { owner = gameObject, onUpdate = callOnUpdate, from = from, to = to, time = time });
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(t => ReferenceEquals(t.owner, gameObject));
	}

	public static void cancel(int uniqueId)
	{
		tweens.RemoveAll(t => t.id == uniqueId);
	}

	static void Update()
	{
		foreach (var t in tweens.ToArray())
		{
			if (!tweens.Contains(t))
			{
				continue;
			}
			// A tween on a destroyed object ends with it.
			if (!(t.owner is null) && t.owner == null)
			{
				tweens.Remove(t);
				continue;
			}
			t.elapsed += t.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
			bool finished = t.elapsed >= t.delay + t.time;
			if (t.onUpdate != null && t.elapsed >= t.delay)
			{
				t.onUpdate(finished ? t.to : t.Value((t.elapsed - t.delay) / t.time));
			}
			if (finished)
			{
				tweens.Remove(t);
				if (t.onComplete != null)
				{
					t.onComplete();
				}
			}
		}
	}
}
