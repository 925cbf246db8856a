/*
 * Holds game-wide tuning constants and a few derived values. Gift timers scale with the highest
 * unlocked level, and the server-provided adjust factor is clamped to a safe range. Product ids
 * map to their reward bundles.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;

using Welrinor;

public class AppConfig {
	public static bool TEST = false;

	public const int INITIAL_LIFE_CAP = 4;
	public const int FULL_LIFE_COST = 40;
	public const int BOOST_COST = 35;
	public const int BOOST_ARROW_COST = 35;
	public const int CONINUE_BALLS = 9;
	public static int[] ContinueCost = new int[]{50,50,75,75,100,100,125,150,175,200,200,200,200,200,200,200,200,200,200,200,200,200,200};
	public static int[] GoldGift = new int[] {5, 5, 10};

	public const int BASE_GOLD_VALUE = 50;

	public static float LOCAL_GIFT_INITIAL_TIME {
		get {
			// Outside test mode, a max unlocked level of 120 gives 250 × 1.0 = 250, and the
			// recurring time doubles that to 500.
			return TEST? 2 : 250 * GetNewFactor();
		}
	}
	public static float LOCAL_GIFT_REOCCURING_TIME {
		get {
			return LOCAL_GIFT_INITIAL_TIME * 2;
		}
	}
	public static float ConfigAdjustFactor {
		get {
			return GetWebMultiplier();
		}
	}

	static Dictionary<string, int> bay = null;

	static float GetWebMultiplier() {
		// This returns 1 until the downloader exists and has a config with settings. After that,
		// Adjust is clamped to 0.5 to 2, so 3 becomes 2 and 0.2 becomes 0.5.
		if(WelrinorSingleton<ConfigDownloader>.HasInstance && WelrinorSingleton<ConfigDownloader>.Instance.config != null && WelrinorSingleton<ConfigDownloader>.Instance.config.setting != null) {
			return Mathf.Clamp(WelrinorSingleton<ConfigDownloader>.Instance.config.setting.Adjust, 0.5f, 2);
		}
		return 1;
	}

	/// <summary>
	/// Unknown ids are logged and, like the level-up ids, return an empty currency.
	/// </summary>
	public static BillingManager.Currency GetOrigRewardNumber(string productId) {
		switch(productId) {
			case "GemSmall":
				return BillingManager.Currency.FromGold(100);
			case "GemMedium":
				return BillingManager.Currency.FromGold(260); 
			case "GemLarge":
				return BillingManager.Currency.FromGold(550); 
			case "GemExtraLarge":
				return BillingManager.Currency.FromGold(1180); 
			case "GemExtraExtraLarge":
				return BillingManager.Currency.FromGold(3400);
			case "WelcomePack":
				return BillingManager.Currency.FromBoost(2, 5, 5);
			case "PremiumPack":
				return BillingManager.Currency.FromBoost(5, 25, 25);
			case "ChristmasPack":
				return BillingManager.Currency.FromBoost(3, 10, 10);
			case "LevelUp1":
			case "LevelUp2":
			case "LevelUp5":
				return BillingManager.Currency.Empty();
		}
		WelrinorLog.Error("Unknown product id: " + productId);
		return BillingManager.Currency.Empty();
	}

	/// <summary>
	/// Each threshold is inclusive: level 50 gives 0.5, level 51 gives 0.75, and anything above 350
	/// gives 1.6.
	/// </summary>
	public static float GetNewFactor() {
		int currMaxLevelUnlocked = WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked;
		// Level thresholds are 50, 100, 175, 250 and 350.
		if(currMaxLevelUnlocked <= 50) {
			return 0.5f;
		} else if(currMaxLevelUnlocked <= 100) {
			return 0.75f;
		} else if(currMaxLevelUnlocked <= 175) {
			return 1.0f;
		} else if(currMaxLevelUnlocked <= 250) {
			return 1.2f;
		} else if(currMaxLevelUnlocked <= 350) {
			return 1.4f;
		}

		return 1.6f;
	}
}
