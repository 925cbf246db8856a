/*
 * Checks the shared libraries: sharing and rating texts, string and number formatting, UI geometry
 * helpers, reward tables and config factors, unlock thresholds, signature verification and the
 * developer test behaviours. Most checks call static helpers directly, and several switch
 * Application.systemLanguage to see how output follows the language.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Welrinor;
using Xunit;

public class LibraryTests : GameTest
{
	[Fact]
	public void SharingRateAndInviteTextsFollowTheLanguage()
	{
		// In English, the sharing text with a score ends in the site suffix. In French, the same
		// English wording is returned, shown here in full.
		Assert.EndsWith(" - puzzlegame.example", Communicator.GetSharingText(12));
		Assert.Contains("review", Communicator.RateMeDialog());
		Assert.Contains("invite", Communicator.FbInviteDialog().ToLowerInvariant());
		Application.systemLanguage = SystemLanguage.French;
		Assert.Equal("Come and play Baby Bubble Bird with me", Communicator.GetSharingText());
		Assert.Equal("Come and play Baby Bubble Bird with me - puzzlegame.example", Communicator.GetSharingText(3));
		Assert.Equal("Please rate us 5 stars", Communicator.RateMeDialog());
	}

	[Fact]
	public void PricesDayStampsAndListsFormat()
	{
		// Doubled prices keep the symbol and grouping and end in .99: 4.99 doubles to 9.98, shown
		// as 9.99, and 1,234.50 doubles to 2,469.00, shown as 2,468.99. A price with no number
		// comes back unchanged.
		Assert.Equal("$9.99", WelrinorStringLib.GetNewPrice("$4.99", 2));
		Assert.Equal("abc", WelrinorStringLib.GetNewPrice("abc", 2));
		Assert.Equal("$2,468.99", WelrinorStringLib.GetNewPrice("$1,234.50", 2));
		// The daily stamp is year, month and two-digit day, joined with ? or & as the URL needs.
		// The weekly stamp uses the day divided by seven in place of the day.
		string day = DateTime.Now.ToString("yyyyMM") + DateTime.Now.Day.ToString("00");
		Assert.Equal("http://a/b?dtDay=" + day, WelrinorStringLib.RandomizeDaily("http://a/b?"));
		Assert.Equal("http://a/b?x=1&dtDay=" + day, WelrinorStringLib.RandomizeDaily("http://a/b?x=1"));
		Assert.EndsWith("dtDay=" + DateTime.Now.ToString("yyyyMM") + (DateTime.Now.Day / 7).ToString("00"), WelrinorStringLib.RandomizeWeekly("http://a"));
		// List strings name the element type and join items with commas; a null item prints as
		// empty.
		Assert.Equal("List (Int32) [1,2]", WelrinorStringLib.ToListString(new List<int> { 1, 2 }));
		Assert.Equal("List (Int32) []", WelrinorStringLib.ToListString(new List<int>()));
		Assert.Equal("List (String) [a,]", WelrinorStringLib.ToListString(new List<string> { "a", null }));
		Assert.Equal("Dictionary (String , Int32) [ (a,1) ]", WelrinorStringLib.ToDictString(new Dictionary<string, int> { { "a", 1 } }));
		// A long string is logged in pieces, and the final piece is tagged 3-end.
		WelrinorStringLib.PrintBigString("big", new string('x', 900));
		Assert.True(Logged("big[3-end] " + new string('x', 100)));
		// Truncate cuts at the last space that fits when there is one, so Bubble Bird at 8 gives
		// Bubble, and otherwise cuts at the limit. Break inserts a newline after every given
		// number of characters.
		Assert.Equal("Bubble", WelrinorStringLib.Truncate("Bubble Bird", 8));
		Assert.Equal("Bubbl", WelrinorStringLib.Truncate("Bubble", 5));
		Assert.Equal("abc\ndef\ng", WelrinorStringLib.Break("abcdefg", 3));
		Assert.True(WelrinorStringLib.IsListNullOrEmpty<int>(null));
		// getCurrencyString keeps only the number, dropping grouping commas, and getFloatString
		// shows 2.5 as 2.50.
		Assert.Equal("1234.50", WelrinorStringLib.getCurrencyString("USD 1,234.50 net"));
		Assert.Equal("2.50", WelrinorStringLib.getFloatString(2.5f));
	}

	[Fact]
	public void TimesDaysAndNumbersTakeTheirShortForms()
	{
		// GetTimeString picks its form by size: 4.5 days gives whole days, 1 day 5 hours gives
		// days:hours, then come hours:minutes, minutes:seconds and plain seconds. In German the
		// day word shortens to d.
		Assert.Equal("4 days", WelrinorStringLib.GetTimeString(TimeSpan.FromDays(4.5)));
		Assert.Equal("01:05 d", WelrinorStringLib.GetTimeString(new TimeSpan(1, 5, 0, 0)));
		Assert.Equal("02:30 h", WelrinorStringLib.GetTimeString(new TimeSpan(2, 30, 0)));
		Assert.Equal("05:07 m", WelrinorStringLib.GetTimeString(new TimeSpan(0, 5, 7)));
		Assert.Equal("09 s", WelrinorStringLib.GetTimeString(TimeSpan.FromSeconds(9)));
		Application.systemLanguage = SystemLanguage.German;
		Assert.Equal("4 d", WelrinorStringLib.GetTimeString(TimeSpan.FromDays(4)));
		// GetDaysString shows 999 as days but 1000 as years (1000 / 365 = 2.74). getNumberString
		// groups 9,999, abbreviates larger values with K or M, and passing false keeps the full
		// grouped number.
		Assert.Equal("999d", WelrinorStringLib.GetDaysString(999));
		Assert.Equal("2.74y", WelrinorStringLib.GetDaysString(1000));
		Assert.Equal("9,999", WelrinorStringLib.getNumberString(9999));
		Assert.Equal("12.35K", WelrinorStringLib.getNumberString(12345));
		Assert.Equal("1235K", WelrinorStringLib.getNumberString(1234567));
		Assert.Equal("12.35M", WelrinorStringLib.getNumberString(12345678));
		Assert.Equal("12,345", WelrinorStringLib.getNumberString(12345, false));
	}

	[Fact]
	public void UiLibraryColoursSpritesRectsAndLookAt()
	{
		// newColor takes 0-255 channel values, so 255 maps to 1.
		Assert.Equal(1f, WelrinorUILib.newColor(255, 0, 0).r);
		var sprite = WelrinorUILib.SpriteFromTexture2d(new Texture2D(40, 20, TextureFormat.ARGB32, false));
		Assert.Equal(40, sprite.rect.width);
		var rt = new GameObject("rt").AddComponent<Canvas>().transform as RectTransform;
		rt.sizeDelta = new Vector2(100, 50);
		rt.position = new Vector3(200, 300, 0);
		// A 100x50 rect centred at (200,300) gives a world rect at x 200 - 50 = 150 and y 300 + 25
		// = 325. The screen rect flips y against the screen height.
		var world = WelrinorUILib.GetWorldRect(rt);
		Assert.Equal(new[] { 150f, 325f, 100f, 50f }, new[] { world.x, world.y, world.width, world.height });
		Assert.Equal(Screen.height - 325f, WelrinorUILib.GetScreenRect(rt).y);
		// Looking from (200,300) to (300,300), straight along x, yields a rotation with z 0 and w
		// about 0.7071.
		var look = WelrinorUILib.Get2DLookAt(rt, new Vector3(300, 300, 0));
		Assert.Equal(new[] { 0f, 0.7071f }, new[] { look.z, (float)Math.Round(look.w, 4) });
		var image = rt.gameObject.AddComponent<UnityEngine.UI.Image>();
		image.sprite = sprite;
		Assert.Same(sprite, WelrinorUILib.GetImageSprite(image));
	}

	[Fact]
	public void RewardsFactorsAndTheConfigClamp()
	{
		// Base rewards come from the product table, and an unknown id logs a message and gives
		// zero. With an active 20 IN_APP_BONUS sale, the PremiumPack arrows stay at 5.
		Assert.Equal(550, AppConfig.GetOrigRewardNumber("GemLarge").Gold);
		Assert.Equal(25, AppConfig.GetOrigRewardNumber("PremiumPack").Bomb);
		Assert.Equal(0, AppConfig.GetOrigRewardNumber("Unknown").Gold);
		Assert.True(Logged("Unknown product id: Unknown"));
		Assert.Equal(550, WelrinorSingleton<BillingManager>.Instance.GetRewardNumber("GemLarge").Gold);
		DailySale.AddActive(new DailySale.SaleInfo(20, DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddHours(-1), 2));
		Assert.Equal(5, WelrinorSingleton<BillingManager>.Instance.GetRewardNumber("PremiumPack").Arrow);

		// Gift timers follow the highest unlocked level: 125 at the start and 500 once 120 levels
		// are unlocked. Unlocking 60 afterwards keeps the maximum at 120, and 351 levels give a
		// factor of 1.6.
		Assert.Equal(125f, AppConfig.LOCAL_GIFT_INITIAL_TIME);
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(120);
		Assert.Equal(500f, AppConfig.LOCAL_GIFT_REOCCURING_TIME);
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(60);
		Assert.Equal(120, WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked);
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(351);
		Assert.Equal(1.6f, AppConfig.GetNewFactor());

		// A served Adjust of 5 reads back as 2, and 0.1 reads back as 0.5.
		WelrinorSingleton<ConfigDownloader>.Instance.config.setting.Adjust = 5;
		Assert.Equal(2f, AppConfig.ConfigAdjustFactor);
		WelrinorSingleton<ConfigDownloader>.Instance.config.setting.Adjust = 0.1f;
		Assert.Equal(0.5f, AppConfig.ConfigAdjustFactor);
	}

	[Fact]
	public void UnlocksFollowTheHighestLevel()
	{
		var unlock = WelrinorSingleton<UnlockManager>.Instance;
		// A fresh folder unlocks only level 1. At level 10 the dog and bomb unlock, but not the
		// duck or magic. ToUnlockAnimal(17) names the duck with false but NONE with true, while 30
		// with true gives the turtle.
		Assert.Equal(1, unlock.MaxLevelUnlocked);
		Assert.False(unlock.IsUnlocked(Animals.CHICKEN) || unlock.IsUnlocked(BoostType.Arrow));
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(10);
		Assert.True(unlock.IsUnlocked(Animals.DOG) && unlock.IsUnlocked(BoostType.Bomb));
		Assert.False(unlock.IsUnlocked(Animals.DUCK) || unlock.IsUnlocked(BoostType.Magic));
		Assert.Equal(Animals.DUCK, unlock.ToUnlockAnimal(17, false));
		Assert.Equal(Animals.NONE, unlock.ToUnlockAnimal(17, true));
		Assert.Equal(Animals.TURTLE, unlock.ToUnlockAnimal(30, true));
	}

	[Fact]
	public void ASignatureChecksOutAndATamperedOneDoesNot()
	{
		// A fresh 2048-bit key signs the data with SHA-1 and PKCS#1 v1.5 padding, and its public
		// half is passed as SubjectPublicKeyInfo bytes. Flipping one bit of the data must make
		// verification fail.
		using (var rsa = RSA.Create(2048))
		{
			byte[] key = rsa.ExportSubjectPublicKeyInfo();
			byte[] data = System.Text.Encoding.UTF8.GetBytes("{\"orderId\":\"GPA.1\"}");
			byte[] signature = rsa.SignData(data, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
			var crypter = WelrinorSingleton<WelrinorAndroidCrypter>.Instance;
			Assert.True(crypter.VerifySignature_2048_Bit_PKCS1_v1_5(data, signature, key));
			data[3] ^= 1;
			Assert.False(crypter.VerifySignature_2048_Bit_PKCS1_v1_5(data, signature, key));
		}
	}

	[Fact]
	public void TheDeveloperTestBehavioursLogAndShow()
	{
		// The Test behaviour logs hello on its first frame and writes its dialog and toast to the
		// log.
		var test = new GameObject("test").AddComponent<Test>();
		Host.Frame();
		Assert.True(Logged("hello"));
		test.ShowDialog();
		test.ShowToast();
		Assert.True(Logged("Dialog: [myTitle] myText"));
		Assert.True(Logged("Toast: myToast"));
		// The logging level is set to Info before the crypter behaviour runs. The line after the
		// dashed separator is then taken as its encrypted output.
		WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.Info);

		var go = new GameObject("crypter");
		go.SetActive(false);
		go.AddComponent<WelrinorCrypterTest>().toEncode = "secret";
		go.SetActive(true);
		Host.Frame();
		string encrypted = Host.Log[Host.Log.IndexOf("-----------") + 1];
		// WelrinorCrypter decrypts what the behaviour encrypted, and the symmetric crypter
		// round-trips a short string.
		Assert.Equal("secret", WelrinorCrypter.Decrypt(encrypted));
		Assert.Equal("hi", WelrinorCrypterSym.Decrypt(WelrinorCrypterSym.Encrypt("hi")));
	}
}
