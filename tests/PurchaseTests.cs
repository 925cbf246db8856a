/*
 * Tests buying through the BuyDialog singleton and BillingManager. The dialog stops time until a
 * button is pressed and hands the click to the store, purchases are granted only after server
 * validation, and suggested SKUs follow spend and unlocks.
 */
using System;
using UnityEngine;
using Welrinor;
using Xunit;

public class PurchaseTests : GameTest
{
	BuyDialog Dialog
	{
		get { return WelrinorSingletonSafe<BuyDialog>.Instance; }
	}

	static void ClickBuy(string price)
	{
		// The buy button may show Buy or the price, so either click is accepted; half a second
		// then lets the purchase flow run.
		Assert.True(Host.Click("Buy") || Host.Click(price));
		Host.Run(0.5f);
	}

	[Fact]
	public void TheBuyDialogShowsTheItemStopsTimeAndBuysThroughTheStore()
	{
		WelrinorPlayerPrefs.SetDate("LastSale", DateTime.UtcNow);
		Launch(1);
		Assert.NotNull(Dialog.BuyItem("GemMedium"));
		// The dialog text carries GemMedium's 260 gold, and time stays stopped until a button is
		// pressed.
		Assert.Matches(@"Dialog: \[Gold\] get 260 gold \(buttons: (Buy|\$1\.99), Close\)", string.Join("\n", Host.Log));
		Assert.Equal(0f, Time.timeScale);
		ClickBuy("$1.99");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains(AnalyticsHits(), h => h.Contains("ec=Button&ea=BuyDialog&el=GemMedium&ev=1"));
		// With no PayForTest call, the purchase does not complete and no gems arrive.
		Assert.True(Logged("Purchase not completed: GemMedium"));
		Assert.Equal(0, ItemManager.Gems);

		Dialog.BuyItem("PremiumPack");
		Assert.True(Logged("Pack dialog: PREMIUM, reward: Gold 0, Arrow 5, Bomb 25, Magic 25"));
		Host.Click(WelrinorDialog.CLOSE);
		// An unknown SKU returns null and logs the invalid sku.
		Assert.Null(Dialog.BuyItem("NoSuchSku"));
		Assert.True(Logged("Invalid sku:NoSuchSku"));
	}

	[Fact]
	public void WithoutBillingThePromptRetriesTheStore()
	{
		// With billing off, BuyItem shows an enable-billing prompt instead. Closing it once
		// billing is back reconnects the store client and restarts time.
		UM_InAppPurchaseManager.BillingAvailable = false;
		Launch(1);
		Assert.Null(Dialog.BuyItem("GemSmall"));
		Assert.True(Logged("Dialog: [Enable billing] Please enable in-app purchases"));
		UM_InAppPurchaseManager.BillingAvailable = true;
		Host.Click(WelrinorDialog.CLOSE);
		Host.Run(0.2f);
		Assert.True(UM_InAppPurchaseManager.Client.IsConnected);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void APaidPurchaseIsValidatedThenGrantedOnce()
	{
		WelrinorPlayerPrefs.SetDate("LastSale", DateTime.UtcNow);
		// With the server running, paid purchases are validated and granted: 260 gems, 5 bombs and
		// the welcome pack. Both transactions are recorded as purchased and awarded, and recorded
		// spend reaches 3 dollars.
		using (StartServer("{}"))
		{
			Launch(1);
			UM_InAppPurchaseManager.PayForTest(true);
			WelrinorSingleton<BillingManager>.Instance.Purchase("GemMedium");
			WelrinorSingleton<BillingManager>.Instance.Purchase("WelcomePack");
			Host.Run(1);
		}
		var billing = WelrinorSingleton<BillingManager>.Instance;
		Assert.Equal(260, ItemManager.Gems);
		Assert.Equal(5, WelrinorSingleton<BoostManager>.Instance.boostPurchased[BoostType.Bomb]);
		Assert.True(WelrinorSingleton<SeasonalPackManager>.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME));
		Assert.Equal(2, billing.purchasedTransactions.Count);
		Assert.Equal(billing.purchasedTransactions, billing.awardedTransactions);
		Assert.Equal(3, WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase());
	}

	[Fact]
	public void AFailedValidationGrantsNothing()
	{
		// No server is started, so validation fails: the transaction is recorded as purchased but
		// never awarded.
		Launch(1);
		UM_InAppPurchaseManager.PayForTest(true);
		WelrinorSingleton<BillingManager>.Instance.Purchase("GemLarge");
		Host.Run(1);
		Assert.Single(WelrinorSingleton<BillingManager>.Instance.purchasedTransactions);
		Assert.Empty(WelrinorSingleton<BillingManager>.Instance.awardedTransactions);
		Assert.Equal(0, ItemManager.Gems);
	}

	[Fact]
	public void ProbableSkusFollowSpendAndUnlockedBoosts()
	{
		Launch(1);
		// With no spend, the smallest level-up and the medium gold SKUs are suggested, and 25
		// dollars of spend raises both. At level 12, the welcome pack is drawn in 55 to 85 of 100
		// picks, a band that allows for the random choice.
		Assert.Equal("LevelUp1", Dialog.GetProbableLevelUpSku());
		Assert.Equal("GemMedium", Dialog.GetProbableGoldSku());
		Assert.StartsWith("Gem", Dialog.GetProbableProductSku());
		WelrinorSingleton<LocalAnalytics>.Instance.AddDollarsInAppPurchase(25);
		Assert.Equal("LevelUp5", Dialog.GetProbableLevelUpSku());
		Assert.Contains(Dialog.GetProbableGoldSku(), new[] { "GemExtraExtraLarge", "GemExtraLarge" });
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(12);
		int packs = 0;
		for (int i = 0; i < 100; i++)
		{
			packs += Dialog.GetProbableProductSku() == "WelcomePack" ? 1 : 0;
		}
		Assert.InRange(packs, 55, 85);
	}
}
