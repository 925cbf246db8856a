/*
 * Calls Initialize again on a pause refresh, at most once every ten minutes. Initialize is empty,
 * and both version checks always return false.
 */
using System;
using Welrinor;
using UnityEngine;

public class AppInfoReader: WelrinorSingleton<AppInfoReader>
{
	private DateTime lastRefresh = DateTime.MinValue;

	public void Initialize()
	{
	}

	protected override void RefreshPause()
	{
		base.RefreshPause();
		// lastRefresh starts at DateTime.MinValue, so the first refresh always passes the
		// ten-minute test.
		if (DateTime.Now.Subtract(lastRefresh).TotalMinutes > 10.0)
		{
			lastRefresh = DateTime.Now;
			Initialize();
		}
	}

	public bool IsBetaVersion()
	{
		return false;
	}

	public bool IsFutureVersion()
	{
		return false;
	}
}
