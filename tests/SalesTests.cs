/*
 * Tests daily sales: the footer and gold bonus of a running sale, saving future sales, restoring
 * stored ones, the footer's billing message, SaleItem labels, and SaleInfo bounds, ties and
 * notification texts. The Sale helper builds sales relative to the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class SalesTests : GameTest
{
	/// <summary>
	/// startHours offsets the start from now and hours is the length, so Sale(10, -3, 2) ended an
	/// hour ago.
	/// </summary>
	static DailySale.SaleInfo Sale(float value, int startHours, int hours)
	{
		return new DailySale.SaleInfo(value, DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddHours(startHours), hours);
	}

	string Footer
	{
		get { return Host.Find("SaleFooter").GetComponent<Text>().text; }
	}

	[Fact]
	public void ANowSaleShowsInTheFooterAndRaisesTheGoldAndFutureSalesAreSaved()
	{
		AppConfig.TEST = true;
		Launch(1);
		int sale = WelrinorSingleton<SaleManager>.Instance.GetIAPSale();
		Assert.Contains(sale, new[] { 5, 7, 10, 11 });
		Assert.Matches(@"^\+" + sale + @"% more gold \d\d:\d\d m$", Footer);
		// Gold rises by the sale percent using integer division; at 10 percent, 260 + 26 = 286.
		Assert.Equal(260 + 260 * sale / 100, WelrinorSingleton<BillingManager>.Instance.GetRewardNumber("GemMedium").Gold);

		Host.Run(11);
		var saved = WelrinorJsonConvert.Deserialize<List<DailySale.SaleInfo>>(ObscuredPrefs.GetString("SaleManagerSales"));
		// After eleven seconds, the saved list holds three sales starting about 1, 2 and 10 days
		// from now.
		Assert.Equal(new[] { 1, 2, 10 }, saved.Select(s => (int)Math.Round((s.start - DateTime.UtcNow).TotalDays)));
	}

	[Fact]
	public void OnlyStoredSalesStillRunningAreRestored()
	{
		// Of the three stored sales, only the one that started an hour ago and lasts two hours is
		// still running, so it alone is restored.
		ObscuredPrefs.SetString("SaleManagerSales", WelrinorJsonConvert.Serialize(new List<DailySale.SaleInfo> { Sale(33, -1, 2), Sale(44, 5, 2), Sale(55, -5, 2) }));
		WelrinorPlayerPrefs.SetDate("LastSale", DateTime.UtcNow);
		Launch(1);
		Assert.Equal(33, WelrinorSingleton<SaleManager>.Instance.GetIAPSale());
		Assert.Single(DailySale.PrintActiveSales().Split(" , ", StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void TheFooterAndSaleItemFollowBillingAndTheSale()
	{
		UM_InAppPurchaseManager.BillingAvailable = false;
		WelrinorPlayerPrefs.SetDate("LastSale", DateTime.UtcNow);
		Launch(1);
		Assert.Equal("Please enable in-app purchases in your store settings", Footer);
		UM_InAppPurchaseManager.BillingAvailable = true;
		UM_InAppPurchaseManager.Client.Connect();
		Host.Run(0.2f);
		Assert.Equal("Buy more, get more gold", Footer);

		var item = new GameObject("SaleItem").AddComponent<SaleItem>();
		item.saleText = new GameObject("text").AddComponent<TMPro.TextMeshProUGUI>();
		// SetSale shows a positive value as a minus percentage and hides the item at zero.
		item.SetSale(15);
		Assert.Equal("-15%", item.saleText.text);
		item.SetSale(0);
		Assert.False(item.gameObject.activeSelf);
	}

	[Fact]
	public void SaleBoundsTiesAndNotificationTexts()
	{
		Assert.False(Sale(10, 1, 2).IsActive());
		Assert.True(Sale(10, 1, 2).IsWaiting());
		Assert.True(Sale(10, -3, 2).IsExpired());
		Assert.False(Sale(0, -1, 2).IsValid());
		var first = Sale(20, -1, 2);
		DailySale.AddActive(first);
		DailySale.AddActive(Sale(20, -1, 3));
		// Two sales of 20 tie, and the one added first is returned.
		Assert.Same(first, DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS));

		Assert.Equal("20% Bonus Sale", first.NotificationTitle());
		Assert.Equal("20X gold on every pack, now!", first.NotificationMessage());
		var multiplier = new DailySale.SaleInfo(2, DailySale.SaleInfo.Type.BONUS_MULTIPLIER, DateTime.UtcNow, 60);
		// A 60-hour multiplier shows as 2 days remaining; cut to one hour, it shows 1 hour.
		Assert.Equal("2x Bonus coins. 2 days remaining.", multiplier.NotificationMessage());
		multiplier.end = multiplier.start.AddHours(1);
		Assert.Equal("2x Bonus coins. 1 hour remaining.", multiplier.NotificationMessage());
	}
}
