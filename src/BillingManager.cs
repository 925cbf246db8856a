/*
 * Initialize hooks the store's purchase result and connects, Purchase starts a store purchase, and
 * OnPurchaseFinished records each successful payment and hands it to the studio's validator
 * together with the current and highest unlocked level. Award runs from the validator's callback
 * and grants gold through ItemManager and boosts through BoostManager, marks seasonal packs in
 * SeasonalPackManager, and adds the price to LocalAnalytics. The two transaction sets are shared
 * state: one holds every store success, the other only the ones granted.
 */
using System.Collections.Generic;
using Welrinor;
using Welrinor.Dalmelix.API;

/// <summary>
/// The purchase path: the store takes the payment, the studio's server validates the transaction,
/// and only then is the reward granted.
/// </summary>
public class BillingManager : WelrinorSingleton<BillingManager>
{
	private const string CURRENCY = "USD";

	/// <summary>
	/// What a product gives: gold, or boosts.
	/// </summary>
	public class Currency
	{
		public int Gold { get; private set; }
		public int Arrow { get; private set; }
		public int Bomb { get; private set; }
		public int Magic { get; private set; }

		public static Currency FromGold(int gold)
		{
			return new Currency { Gold = gold };
		}

		public static Currency FromBoost(int arrow, int bomb, int magic)
		{
			return new Currency { Arrow = arrow, Bomb = bomb, Magic = magic };
		}

		public static Currency Empty()
		{
			return new Currency();
		}

		public override string ToString()
		{
			return string.Format("Gold {0}, Arrow {1}, Bomb {2}, Magic {3}", Gold, Arrow, Bomb, Magic);
		}
	}

	public HashSet<string> purchasedTransactions = new HashSet<string>();
	public HashSet<string> awardedTransactions = new HashSet<string>();

	public void Initialize()
	{
		// Removing before adding keeps a single subscription when Initialize runs more than once,
		// so one purchase is not handled twice.
		UM_InAppPurchaseManager.OnPurchaseFinished -= OnPurchaseFinished;
		UM_InAppPurchaseManager.OnPurchaseFinished += OnPurchaseFinished;
		UM_InAppPurchaseManager.Client.Connect();
	}

	/// <summary>
	/// The product's reward, its gold raised by the running in-app bonus sale: 260 gold with a 10%
	/// sale gives 286.
	/// </summary>
	public Currency GetRewardNumber(string productId)
	{
		Currency reward = AppConfig.GetOrigRewardNumber(productId);
		int sale = WelrinorSingleton<SaleManager>.Instance.GetIAPSale();
		if (sale > 0 && reward.Gold > 0)
		{
			// Integer math truncates: 99 gold with a 15% sale gives 99 * 15 / 100 = 14 extra, so
			// 113; a boost-only product (Gold 0) or no sale returns the configured reward as is.
			return Currency.FromGold(reward.Gold + reward.Gold * sale / 100);
		}
		return reward;
	}

	public void Purchase(string productId)
	{
		UM_InAppPurchaseManager.Client.Purchase(productId);
	}

	private void OnPurchaseFinished(UM_PurchaseResult result)
	{
		if (!result.isSuccess)
		{
			WelrinorLog.Warn("Purchase not completed: " + (result.product != null ? result.product.id : "unknown product"));
			return;
		}
		string productId = result.product.id;
		string transactionId = result.TransactionId;
		// The price is the number taken out of the store's localized price text; it goes to
		// validation, to the stored dollar spend and to the analytics hits.
		float price = float.Parse(WelrinorStringLib.getCurrencyString(result.product.LocalizedPrice));
		// Recorded before validation, so this set also holds payments that are later refused.
		purchasedTransactions.Add(transactionId);
		int maxLevel = WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked;
		WelrinorSingleton<DalmelixPurchaseValidator>.Instance.ValidatePurchaseGoogle(transactionId, result.purchaseData, result.signature, productId, productId, price, CURRENCY, (validation) =>
		{
			if (validation.IsSuccess)
			{
				// The callback may arrive later; Award reads the sale when it runs, so the bonus
				// is the one running at grant time, not at payment time.
				Award(transactionId, productId, price);
			}
			else
			{
				WelrinorLog.Error("Purchase not validated, nothing granted: " + transactionId + " " + validation.ErrorMessage);
			}
		}, GlobalData.GetCurrentLevel(), maxLevel);
	}

	private void Award(string transactionId, string productId, float price)
	{
		// A transaction id already granted is ignored, so a repeated validation answer in the same
		// run grants nothing more.
		if (awardedTransactions.Contains(transactionId))
		{
			return;
		}
		Currency reward = GetRewardNumber(productId);
		if (reward.Gold > 0)
		{
			WelrinorSingleton<ItemManager>.Instance.AddGems(reward.Gold);
		}
		AddBoost(BoostType.Arrow, reward.Arrow);
		AddBoost(BoostType.Bomb, reward.Bomb);
		AddBoost(BoostType.Magic, reward.Magic);
		if (productId == "WelcomePack")
		{
			WelrinorSingleton<SeasonalPackManager>.Instance.SetPackPurchased(SeasonalPackManager.PackType.WELCOME);
		}
		else if (productId == "PremiumPack")
		{
			WelrinorSingleton<SeasonalPackManager>.Instance.SetPackPurchased(SeasonalPackManager.PackType.PREMIUM);
		}
		else if (productId == "ChristmasPack")
		{
			WelrinorSingleton<SeasonalPackManager>.Instance.SetPackPurchased(SeasonalPackManager.PackType.CHRISTMAS);
		}
		// Once this total is above zero, AdvManager.IsPremiumUser returns true.
		WelrinorSingleton<LocalAnalytics>.Instance.AddDollarsInAppPurchase(price);
		// Marked only after every grant above has run.
		awardedTransactions.Add(transactionId);
		WelrinorGoogleAnalytics.Client.SendTransactionHit(transactionId, "GooglePlay", CURRENCY, price);
		WelrinorGoogleAnalytics.Client.SendItemHit(transactionId, productId, productId, price, 1, "InApp", CURRENCY);
		WelrinorLog.Info("Purchase granted: " + productId + " (" + reward + ")");
	}

	private void AddBoost(BoostType boost, int count)
	{
		// Zero counts are skipped, so a gold-only product leaves BoostManager's saved prefs
		// untouched.
		if (count > 0)
		{
			WelrinorSingleton<BoostManager>.Instance.AddBoost(boost, count);
		}
	}
}
