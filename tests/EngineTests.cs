/*
 * Checks conversion between UTC dates and Unix milliseconds both ways, and that at a zero time
 * scale only the unscaled clock advances.
 */
using UnityEngine;
using Welrinor;
using Xunit;

public class EngineTests : GameTest
{
	[Fact]
	public void WelrinorTimeConvertsUnixMillisecondsBothWays()
	{
		var date = new System.DateTime(2024, 3, 5, 10, 0, 0, System.DateTimeKind.Utc);
		Assert.Equal(1709632800000d, WelrinorTime.ToUnixTime(date));
		Assert.Equal(date, WelrinorTime.FromUnixTime(1709632800000d));
		Time.timeScale = 0;
		Host.Run(1);
		Assert.Equal(0f, WelrinorTime.getTime());
		// Passing true reads unscaled time, which ran the full second; the three-place precision
		// allows for small step differences.
		Assert.Equal(1f, WelrinorTime.getTime(true), 3);
	}
}
