/*
 * Tests the remote config download. A served config replaces the default, fires ConfigUpdated once
 * and is kept for the next launch; a missing advertising id or an unparsable reply leaves the
 * default with its six promoted apps.
 */
using Welrinor;
using Xunit;

public class RemoteConfigTests : GameTest
{
	const string Config = "{\"setting\": {\"Adjust\": 1.5}, \"PromoAppDir\": \"https://cdn.example/promo/\", \"toPromote\": [{\"name\": \"Served\", \"package\": \"com.calvolin.Served\", \"weightage\": 10, \"iconUrls\": [\"served/1.png\"]}]}";

	[Fact]
	public void TheServedConfigReplacesTheDefaultAndIsKept()
	{
		int updates = 0;
		// Updates are counted through the static ConfigUpdated event, which is detached again
		// after the launch.
		System.Action counted = () => updates++;
		ConfigDownloader.ConfigUpdated += counted;
		using (StartServer(Config))
		{
			Launch(22);
		}
		ConfigDownloader.ConfigUpdated -= counted;
		Assert.Equal(1, updates);
		Assert.Equal(1.5f, AppConfig.ConfigAdjustFactor);
		var promoted = Assert.Single(WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote);
		Assert.Equal("com.calvolin.Served", promoted.package);

		// The next launch, without the server, starts from the kept config.
		Relaunch(3);
		Assert.Equal(1.5f, AppConfig.ConfigAdjustFactor);
		Assert.Single(WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote);
		Assert.True(Logged("is com.calvolin.Served installed?"));
	}

	[Fact]
	public void WithoutAnAdvertisingIdOrWithAServerErrorTheDefaultStays()
	{
		UnityEngine.Application.advertisingId = string.Empty;
		using (StartServer(Config))
		{
			// With an empty advertising id, no user data is read, so the served config is never
			// applied.
			Launch(22);
		}
		Assert.True(Logged("Not Reading User Data"));
		Assert.Equal(6, WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote.Count);

		UnityEngine.Application.advertisingId = "adv-test-id";
		using (StartServer("not json"))
		{
			// An unparsable reply leaves the adjust factor at 1 and the default promotions in
			// place.
			Relaunch(22);
		}
		Assert.Equal(1f, AppConfig.ConfigAdjustFactor);
		Assert.Equal(6, WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote.Count);
	}
}
