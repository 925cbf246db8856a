/*
 * Tests game-service sign-in and achievement reporting. A static flag makes sign-in fail, reports
 * go through the GameServiceManager singleton, and the Progress helper reads achievement progress
 * back from UM_GameServiceManager.
 */
using UnityEngine;
using Welrinor;
using Xunit;

public class GameServicesTests : GameTest
{
	GameServiceManager Services
	{
		get { return WelrinorSingleton<GameServiceManager>.Instance; }
	}

	static float Progress(string id)
	{
		return UM_GameServiceManager.Instance.GetAchievementProgress(id);
	}

	[Fact]
	public void FailedSignInsStopAutoConnectAfterThree()
	{
		UM_GameServiceManager.SignInFails = true;
		// Each failing launch still tries to connect; after three such launches, the fourth must
		// not try at all.
		for (int launch = 0; launch < 3; launch++)
		{
			Launch(1);
			Assert.True(Logged("Connecting to game service"));
			Host.Quit();
		}
		Launch(1);
		Assert.False(Logged("Connecting to game service"));
		Assert.False(WelrinorSingleton<LoginManager>.Instance.CanAutoConnect());

		// A successful manual Connect restores auto-connect, and setting AmazonBuild then turns it
		// off again.
		UM_GameServiceManager.SignInFails = false;
		WelrinorSingleton<LoginManager>.Instance.Connect();
		Host.Run(0.2f);
		Assert.True(WelrinorSingleton<LoginManager>.Instance.CanAutoConnect());
		Assert.True(Logged("immersive mode on"));
		WelrinorLibSetting.AmazonBuild = true;
		Assert.False(WelrinorSingleton<LoginManager>.Instance.CanAutoConnect());
	}

	[Fact]
	public void AchievementsUnlockOneAtATimeAndTheButtonsOpenTheUi()
	{
		Launch(1);
		Assert.True(Host.Click("Achievements"));
		Assert.True(Host.Click("Leaderboard"));
		Assert.True(Logged("[game services] showing achievements"));
		Assert.True(Logged("[game services] showing leaderboard LevelScore"));

		// At 30 levels, each call completes one pending level achievement: Protector first, then
		// Keeper. A third call has nothing left and returns false.
		Assert.True(Services.ReportAllLevelAchievements(30));
		Assert.Equal(100, Progress("Protector"));
		Assert.Equal(0, Progress("Keeper"));
		Services.ReportAllLevelAchievements(30);
		Assert.Equal(100, Progress("Keeper"));
		Assert.False(Services.ReportAllLevelAchievements(30));

		Services.ReportIncrementalStarsAchievement(30);
		Assert.Equal(new[] { 100f, 0f }, new[] { Progress("Rookie"), Progress("Player") });
		Services.ReportIncrementalStarsAchievement(30);
		Assert.Equal(100, Progress("Player"));

		// ReportRich returns true twice and false the third time, and Richest stays at zero
		// progress while its achievement becomes revealed.
		Assert.True(Services.ReportRich(300));
		Assert.True(Services.ReportRich(300));
		Assert.False(Services.ReportRich(300));
		Assert.Equal(0, Progress("Richest"));
		Assert.Equal(GPAchievementState.STATE_REVEALED, GooglePlayManager.Instance.GetAchievement("achievement_richest").State);
	}

	[Fact]
	public void NotConnectedReportsNothingAndButtonsSignIn()
	{
		UM_GameServiceManager.SignInFails = true;
		Launch(1);
		Assert.False(Services.ReportAllLevelAchievements(30));
		Assert.False(Services.ReportIncrementalStarsAchievement(30));
		Assert.Equal(0, Progress("Protector"));
		// Clearing the log isolates the click's own output. Without a connection, the button
		// starts sign-in instead of showing achievements.
		Host.Log.Clear();
		Host.Click("Achievements");
		Assert.True(Logged("Connecting to game service"));
		Assert.False(Logged("showing achievements"));
	}
}
