/*
 * Rebuilds the shared DailySale list in Initialize, and again whenever RefreshPause sees a session
 * that is not continued, keeping scheduled sale notifications in step. Initialize may add a short
 * random sale, restores persisted sales that are active right now, and fires ActiveSalesUpdated.
 * Ten seconds later it cancels all local notifications, creates three future sales, schedules
 * their notifications and persists them with the restored ones. Future sales reach DailySale only
 * when a later Initialize finds them inside their window.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using SA.Pattern;
using UnityEngine;


/// <summary>
/// This keeps track of current sales, summarize them and notifies other parties when the sale state changes
/// </summary>
public class SaleManager : WelrinorSingleton<SaleManager>
{
	const string PP_SALE_KEY = "SaleManagerSales";
	const float SCHEDULE_FUTURE_NOTIFICATIONS_DELAY = 10f;
	const string LastNowSaleKey = "LastSale";
	/// <summary>
	/// Initialised with an empty delegate so that invoking it is valid with no subscribers.
	/// </summary>
	public static System.Action ActiveSalesUpdated = delegate {};
	/// <summary>
	/// Restored sales that were active at load; they are saved again alongside the new future
	/// sales.
	/// </summary>
	List<DailySale.SaleInfo> localActiveSales = new List<DailySale.SaleInfo>();

	public void Initialize()
	{
		CreateNowSales();
		var listString = ObscuredPrefs.GetString(PP_SALE_KEY, string.Empty);
		if (!string.IsNullOrEmpty(listString))
		{
			var salesInfo = WelrinorJsonConvert.Deserialize<List<DailySale.SaleInfo>>(listString);
			localActiveSales.Clear();
			if (salesInfo != null)
			{
				foreach (var info in salesInfo)
				{
					// Only sales inside their start-end window are accepted. Expired and
					// not-yet-started entries go neither into DailySale nor into localActiveSales,
					// so the next save leaves them out.
					if (DailySale.AddActive(info))
					{
						localActiveSales.Add(info);
					}
				}
			}
		}
		ActiveSalesUpdated();

		LeanTween.delayedCall(gameObject, SCHEDULE_FUTURE_NOTIFICATIONS_DELAY, () => ScheduleFutureNotifications());
	}

	protected override void RefreshPause()
	{
		base.RefreshPause();
		// Cancels the pending delayed call and running coroutines before re-running Initialize, so
		// an earlier scheduling pass does not also run.
		if(!WelrinorSingleton<LocalAnalytics>.Instance.IsContinuedSession)
		{
			LeanTween.cancel(gameObject);
			StopAllCoroutines();
			Initialize();
		}
	}

	void OnDestroy()
	{
		LeanTween.cancel(gameObject);
	}

	void CreateNowSales()
	{
		var forceShow = AppConfig.TEST;
		// && binds tighter than ||, so the test is (40 percent chance and more than 12 hours since
		// a sale was last viewed) or test mode. The sale starts a minute in the past so IsActive
		// is true at once, and it lasts 20, 30 or 60 minutes, with 30 listed twice.
		if (WelrinorRandom.getRandomWeightageBool(40f) && DateTime.UtcNow.Subtract(WelrinorPlayerPrefs.GetDate(LastNowSaleKey, DateTime.MinValue)).TotalHours > 12 || forceShow)
		{
			var sale1 = new DailySale.SaleInfo(WelrinorRandom.pickRandom<float>(5, 7, 10, 11), DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(WelrinorRandom.pickRandom<int>(20, 30, 30, 60)));
			DailySale.AddActive(sale1);
		}
	}

	public void SaleViewed()
	{
		// Records the view time only while an in-app sale runs. This timestamp drives the 12-hour
		// gate in CreateNowSales.
		if (IsIAPSaleOn)
		{
			WelrinorPlayerPrefs.SetDate(LastNowSaleKey, DateTime.UtcNow);
		}
	}

	void ScheduleFutureNotifications()
	{
		if (this == null)
		{
			return; // Nullref after RuntimeTests
		}

		// Existing notifications are cancelled before the settings check, so with notifications
		// off none remain and the stored sale list is not rewritten.
		Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications();
		if (!WelrinorSetting.Instance.userSetting.notificationOn)
		{
			return;
		}

		List<DailySale.SaleInfo> activeSales = new List<DailySale.SaleInfo>();
		activeSales.AddRange(ScheduleFutureSalesAndNotifications());
		activeSales.AddRange(localActiveSales);

		ObscuredPrefs.SetString(PP_SALE_KEY, WelrinorJsonConvert.Serialize(activeSales));
	}

	IEnumerable<DailySale.SaleInfo> ScheduleFutureSalesAndNotifications()
	{
		const int saleDurationHrs = 12;

		// The sales start one, two and ten days ahead and last 12, 24 and 120 hours.
		var futureSales = new[]
		{
		  new DailySale.SaleInfo(WelrinorRandom.pickRandom(5.0f, 5.0f, 10f, 15f), DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddDays(1), saleDurationHrs),
			new DailySale.SaleInfo(WelrinorRandom.pickRandom(10f, 20.0f, 20f, 30f), DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddDays(2), 2 * saleDurationHrs),
			new DailySale.SaleInfo(WelrinorRandom.pickRandom(20.0f, 25f, 30, 50), DailySale.SaleInfo.Type.IN_APP_BONUS, DateTime.UtcNow.AddDays(10), 10 * saleDurationHrs)
		};

		var sales = new List<DailySale.SaleInfo>();
		for (int i = 0; i < futureSales.Length; i++)
		{
			sales.Add(futureSales[i]);
		}

		// Schedule the future notifications.
		StartCoroutine(WelrinorSingleton<LocalNotifications>.Instance.ScheduleAll(futureSales));
		return sales;
	}

	//in app stuffs
	public bool IsIAPSaleOn
	{
		get
		{
			return GetIAPSale() > 0;
		}
	}

	public int GetIAPSale()
	{
		// The float is truncated, so a 7.5 sale gives 7; no active sale gives 0.
		return (int)DailySale.GetMaxSaleValue(DailySale.SaleInfo.Type.IN_APP_BONUS);
	}

	public DailySale.SaleInfo GetIAPSaleInfo()
	{
		return DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);
	}
}
