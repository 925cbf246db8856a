/*
 * These tests read back the hits the analytics stub logged. They cover the SystemInfo events and
 * the campaign screen view at launch, the choice of user id and keeping it, and the screen,
 * dimension and length rules on event hits.
 */
using System;
using System.Linq;
using UnityEngine;
using Welrinor;
using Xunit;

public class AnalyticsTests : GameTest
{
	[Fact]
	public void SystemInfoGoesOnceAndTheCampaignViewCarriesTheUserId()
	{
		Environment.SetEnvironmentVariable("STUB_CAMPAIGN_SOURCE", "newsletter");
		Launch(25);
		Environment.SetEnvironmentVariable("STUB_CAMPAIGN_SOURCE", null);
		var hits = AnalyticsHits();
		Assert.Equal(3, hits.Count(h => h.Contains("ec=SystemInfo")));
		Assert.All(hits, h => Assert.Contains("uid=adv-test-id", h));
		Assert.Contains(hits, h => h.StartsWith("v=1&t=screenview") && h.Contains("cs=newsletter") && h.Contains("cd6=adv-test-id"));

		Application.advertisingId = "another-id";
		Relaunch(25);
		hits = AnalyticsHits();
		Assert.Equal(3, hits.Count(h => h.Contains("ec=SystemInfo")));
		// The user id stays the first launch's advertising id, although the advertising id was
		// changed before the relaunch.
		Assert.Equal("adv-test-id", WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.UserId);
	}

	[Fact]
	public void WithoutAnAdvertisingIdTheUserIdIsANewGuid()
	{
		Application.advertisingId = string.Empty;
		Launch(12);
		Assert.True(Guid.TryParse(WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.UserId, out _));
	}

	[Fact]
	public void HitsCarryTheScreenSessionAndLevelAndAreCut()
	{
		Launch(1);
		var screen = new GameObject("ShopScreen");
		screen.SetActive(false);
		screen.AddComponent<AnalyticsMono>();
		screen.SetActive(true);
		screen.SetActive(false);
		screen.SetActive(true);
		// The object starts inactive, so only the two later activations send a screen view, each
		// named after the GameObject.
		Assert.Equal(2, AnalyticsHits().Count(h => h.Contains("t=screenview") && h.Contains("cd=ShopScreen")));

		WelrinorGoogleAnalytics.Client.SendEventHit("Cat", "Act", new string('l', 400), 3, null, "x/y");
		string hit = AnalyticsHits().Last();
		// The 400-character label comes out cut to 300. "x/y" gains a leading slash, which the
		// stub's WebUtility.UrlEncode writes as %2F.
		Assert.Contains("cd=ShopScreen&cd9=1&cd8=1&ec=Cat&ea=Act&el=" + new string('l', 300) + "&ev=3&dp=%2Fx%2Fy", hit);
	}
}
