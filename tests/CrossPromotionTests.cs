/*
 * These tests check AppInstallChecker. Apps from the config's toPromote list that are not in the
 * stub's InstalledPackages become canPromote. GetAppToPromote picks from them at random by
 * weightage. Icon view counts decide GetLowestViewed, and the counts must survive pause, resume
 * and relaunch.
 */
using System.Collections.Generic;
using System.Linq;
using Welrinor;
using Xunit;

public class CrossPromotionTests : GameTest
{
	AppInstallChecker Checker
	{
		get { return WelrinorSingleton<AppInstallChecker>.Instance; }
	}

	[Fact]
	public void AppsNotInstalledArePromotedByWeightAndViewsAreKept()
	{
		AndroidNativeUtility.InstalledPackages = new List<string> { "com.calvolin.BubbleBlossom", "com.calvolin.VeggieParty" };
		Launch(2);
		Assert.Equal(new[] { "com.calvolin.BubbleShooterWitch", "com.calvolin.BabyPetRescue", "com.calvolin.BabyWitch", "com.calvolin.BabyCandyCrush" }, Checker.canPromote.Select(a => a.package));
		Assert.Equal("https://s3.amazonaws.com/calvolin.com/crosspromo/babywitch/icons/1.png", Checker.canPromote[2].iconUrls[0]);

		var picks = Enumerable.Range(0, 1000).Select(i => Checker.GetAppToPromote().package).ToList();
		// The ranges over 1000 random picks are wide enough to absorb chance while still telling
		// heavy weights from light ones.
		Assert.InRange(picks.Count(p => p == "com.calvolin.BubbleShooterWitch"), 480, 650);
		Assert.InRange(picks.Count(p => p == "com.calvolin.BabyCandyCrush"), 20, 100);

		var urls = Checker.canPromote[0].iconUrls;
		foreach (string url in urls.Skip(1))
		{
			Checker.Viewed(url);
		}
		UnityEngine.Host.Pause();
		// Views counted after the save are dropped when a resume reads the counts back.
		Checker.Viewed(urls[0]);
		Checker.Viewed(urls[0]);
		UnityEngine.Host.Resume();
		// The other icons have one view each and the first has none after the dropped views, so
		// the first is lowest.
		Assert.Equal(urls[0], Checker.GetLowestViewed(urls));
		Relaunch(2);
		// The same answer after a relaunch shows the counts are kept across launches.
		Assert.Equal(urls[0], Checker.GetLowestViewed(urls));

		// The last app of equal weights gets its share too.
		Checker.canPromote = new List<PromoApp> { new PromoApp { package = "a", weightage = 1 }, new PromoApp { package = "b", weightage = 1 } };
		// With two equal weights, 20 picks that never give "b" would happen about once in 2^20
		// runs if the choice were fair.
		Assert.Contains("b", Enumerable.Range(0, 20).Select(i => Checker.GetAppToPromote().package));
	}

	[Fact]
	public void TheOwnPackageIsNotQueriedAndNothingPromotableGivesNull()
	{
		// Every promoted package is listed as installed, so nothing is left to promote and the
		// pick is null.
		AndroidNativeUtility.InstalledPackages = WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote.Select(a => a.package).ToList();
		Launch(2);
		Assert.Null(Checker.GetAppToPromote());

		WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote.Add(new PromoApp { package = Communicator.PACKAGE });
		ConfigDownloader.ConfigUpdated();
		UnityEngine.Host.Run(1);
		// The game's own package is never sent to the install check, yet it is marked INSTALLED
		// and is kept out of canPromote.
		Assert.False(Logged("is " + Communicator.PACKAGE + " installed?"));
		Assert.Equal(PromoApp.Status.INSTALLED, WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote.Last().status);
		Assert.Empty(Checker.canPromote);
	}
}
