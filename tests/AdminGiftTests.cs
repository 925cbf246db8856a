/*
 * These tests check how the game hands out gifts from a served JSON list. FetchGifts writes a
 * device id into the data folder, serves the list for one launch and then stops serving. Later
 * launches must show a matching gift in a dialog and grant its coins and level unlock only on OK.
 * Gifts are matched by device id, advertising id or signed-in player id, and expired ones are
 * skipped. A redeemed gift id is never granted again.
 */
using System.IO;
using Welrinor;
using Xunit;

public class AdminGiftTests : GameTest
{
	/// <summary>
	/// target is spliced in as raw JSON text, so callers pass a whole "Key": "value" pair. No
	/// argument is escaped, so none may contain quotes or backslashes.
	/// </summary>
	static string Gift(string id, string target, string message, string expiry)
	{
		return "{\"Id\": \"" + id + "\", " + target + ", \"Title\": \"Gift\", \"Message\": \"" + message + "\", \"AwardCoins\": 50, \"UnlockTillLevel\": 12, \"ExpiryUtc\": \"" + expiry + "\"}";
	}

	void FetchGifts(params string[] gifts)
	{
		// The gifts below target either device-1 or device-2 by DeviceId, and this file holds the
		// id they are compared against.
		File.WriteAllText(Path.Combine(Folder, "device.id"), "device-1");
		// The server is disposed once Launch returns, so every Relaunch below runs without it and
		// relies on what this one fetch kept.
		using (StartServer("{\"toAward\": [" + string.Join(",", gifts) + "]}"))
		{
			Launch(22);
		}
	}

	[Fact]
	public void AValidGiftIsShownOnHomeAndGrantedOnceOnOk()
	{
		FetchGifts(
			Gift("valid", "\"DeviceId\": \"device-1\"", "Here are 50 coins", "2099-01-01T00:00:00Z"),
			Gift("expired", "\"DeviceId\": \"device-1\"", "Old gift", "2000-01-01T00:00:00Z"),
			Gift("other", "\"DeviceId\": \"device-2\"", "Not yours", "2099-01-01T00:00:00Z"),
			Gift("silent", "\"DeviceId\": \"device-1\"", "", "2099-01-01T00:00:00Z"));
		Assert.True(WelrinorSingleton<AdminGiftChecker>.Instance.MyGiftAvailable);

		// Closing with anything but OK leaves the gift for the next home load.
		Relaunch(2);
		Assert.True(Logged("Dialog: [Gift] Here are 50 coins (buttons: OK, Close)"));
		Assert.True(UnityEngine.Host.Click(WelrinorDialog.CLOSE));
		Assert.Equal(0, ItemManager.Gems);

		Relaunch(2);
		// The gift that expired in 2000 and the gift for device-2 never reach a dialog.
		Assert.False(Logged("Old gift") || Logged("Not yours"));
		Assert.True(UnityEngine.Host.Click("OK"));
		// 50 and 12 are the AwardCoins and UnlockTillLevel values that Gift writes into every
		// gift.
		Assert.Equal(50, ItemManager.Gems);
		Assert.Equal(12, WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked);
		Assert.Contains(AnalyticsHits(), h => h.Contains("ec=AdminGift&ea=Redeemed&el=valid"));

		// On the third launch the redeemed id is logged as used and no gift dialog opens.
		Relaunch(2);
		Assert.True(Logged("Already used this gift: valid"));
		Assert.False(Logged("Dialog: [Gift]"));
	}

	[Fact]
	public void GiftsForTheAdvertisingIdAndTheSignedInPlayerShowFromTheStart()
	{
		// The player gift matches only if the stub's Connect, which builds "player-" plus
		// SystemInfo.deviceUniqueIdentifier, gives player-device-1.
		FetchGifts(
			Gift("adv", "\"AdvertiserId\": \"adv-test-id\"", "For this phone", "2099-01-01T00:00:00Z"),
			Gift("player", "\"PlayerId\": \"player-device-1\"", "For the player", "2099-01-01T00:00:00Z"));

		Relaunch(2);
		Assert.True(Logged("Dialog: [Gift] For this phone"));
		Assert.True(UnityEngine.Host.Click("OK"));
		Assert.Equal(50, ItemManager.Gems);

		// With sign-in failing there is no player, and the advertising-id gift is already
		// redeemed, so no gift dialog opens.
		UM_GameServiceManager.SignInFails = true;
		Relaunch(2);
		Assert.False(Logged("Dialog: [Gift]"));

		UM_GameServiceManager.SignInFails = false;
		Relaunch(2);
		Assert.True(UnityEngine.Host.Click("OK"));
		// The player gift adds another 50 once sign-in works again: 50 + 50 = 100.
		Assert.Equal(100, ItemManager.Gems);
	}
}
