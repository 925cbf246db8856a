/*
 * These tests cover the support mail, the paid rating offer and the ads. The mail body carries
 * device data encrypted with WelrinorCrypter after a header line. Rating pays the offered coins
 * only after a long enough absence and then stops the prompt. A rewarded video pays once, and a
 * recorded purchase keeps the ad networks off on the next launch.
 */
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class ContactRateAdsTests : GameTest
{
	[Fact]
	public void TheSupportMailCarriesTheEncryptedDeviceData()
	{
		Launch(1);
		WelrinorSingleton<ItemManager>.Instance.AddGems(42);
		Assert.True(Host.Click("ContactUs"));
		string mail = Host.Log.Last(l => l.StartsWith("[device] mail to support@publisher.example"));
		Assert.Contains("Subject: Baby Bubble Bird Feedback", mail);
		Assert.Contains("------------------------------------------[] Android : English------------------------------------------<br/>", mail);
		// The encrypted data is the text between the first and second "<br/>" markers; it is
		// decrypted and parsed as JSON.
		var data = JObject.Parse(WelrinorCrypter.Decrypt(mail.Split("<br/>")[1]));
		Assert.Equal(42, (int)data["gameStore"]["Gems"]);
		Assert.Equal("adv-test-id", (string)data["AdvId"]);
		Assert.Null(data["gameStore"]["Boosts"]);

		// A second click straight away is refused, and after 1.1 seconds of host time it is
		// accepted again.
		Assert.False(Host.Click("ContactUs"));
		Host.Run(1.1f);
		Assert.True(Host.Click("ContactUs"));
	}

	[Fact]
	public void RatingGivesTheOfferedCoinsOnlyAfterTenSecondsAway()
	{
		Launch(1);
		int offered = int.Parse(Host.Find("Offered").GetComponent<Text>().text);
		Assert.Contains(offered, new[] { 10, 20, 30 });

		Assert.True(Host.Click("RateCoins"));
		Assert.True(Logged("[device] open url: market://details?id="));
		Host.Pause();
		// Resuming right after pausing counts as too short an absence: a dialog asks to finish the
		// review and no coins are given.
		Host.Resume();
		Assert.True(Logged("Dialog: [] Please finish your review to get the coins"));
		Host.Click(WelrinorDialog.CLOSE);
		Assert.Equal(0, ItemManager.Gems);

		Assert.True(Host.Click("RateCoins"));
		Host.Pause();
		// Between pause and resume, 10.5 seconds of real time pass with no host frames run, so
		// this test takes that long.
		Thread.Sleep(10500);
		Host.Resume();
		Assert.True(Logged("Dialog: [Thank you] " + offered + " gold added to your coins"));
		Assert.Null(Host.Find("RateCoins"));
		Host.Click(WelrinorDialog.CLOSE);
		Assert.Equal(offered, ItemManager.Gems);
		// After the paid rating the rating prompt is no longer wanted for this version.
		Assert.False(UniRate.Instance.ShouldPromptForRating());
	}

	[Fact]
	public void ARewardedVideoRewardsOnceAndPremiumPlayersGetNoAds()
	{
		Launch(1);
		Assert.True(Logged("[ads] ad networks started"));
		int rewards = 0;
		WelrinorSingletonSafe<ChartboostState>.Instance.ShowRewardedVideo(() => rewards++);
		Assert.Equal(1, rewards);
		Assert.Contains(AnalyticsHits(), h => h.Contains("ec=Advertisement&ea=Video"));

		WelrinorSingleton<LocalAnalytics>.Instance.AddDollarsInAppPurchase(0.99f);
		Relaunch(1);
		// Once a 0.99 dollar purchase is recorded, the next launch no longer starts the ad
		// networks.
		Assert.False(Logged("[ads] ad networks started"));
	}
}
