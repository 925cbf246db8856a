/*
 * Tests that a launch reaches the home scene with the sale and API services created, and that each
 * launch adds one session.
 */
using UnityEngine.SceneManagement;
using Welrinor;
using Welrinor.Dalmelix.API;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void PreloaderStartsTheServicesAndLoadsHome()
	{
		Launch(3);
		Assert.Equal(Constants.Levels.HOME, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(1, WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount());
		Assert.True(WelrinorSingleton<SaleManager>.HasInstance && WelrinorSingleton<DalmelixAPI>.HasInstance);
		Assert.Equal(Constants.DalmelixGameId, WelrinorSingleton<DalmelixAPI>.Instance.DalmelixGameId);
		Assert.NotNull(UnityEngine.Host.Find("ContactUs"));

		// Relaunch reuses the same data folder, so the session count goes to 2.
		Relaunch();
		Assert.Equal(2, WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount());
	}
}
