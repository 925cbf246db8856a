/*
 * Shows a purchase prompt for one in-app product and starts the purchase when the player presses
 * its buy button. BuyItem first lets ShowEnableBilling intercept when the purchase client is not
 * connected. It then looks up the SKU, fills a missing title and message from the SKU switch
 * methods, and opens either a themed pack dialog or a plain dialog with a single localized buy
 * button. Game time can be stopped while a dialog is up and restarted when it closes. The
 * GetProbable methods pick a SKU to offer from the player's recorded spending and unlocks.
 */
using System;
using System.Collections.Generic;
using Google2u.Localization;
using Welrinor;
using UnityEngine;

/// <summary>
/// This can be used to buy a specific item by showing the item and price
/// </summary>
public class BuyDialog : WelrinorSingletonSafe<BuyDialog>
{
	/// <summary>
	/// Icons returned by GetItemIcon. The gold fields back the Gem SKUs, and levelUp is shared by
	/// all three LevelUp SKUs.
	/// </summary>
	public Sprite goldSmall;
	public Sprite goldMedium;
	public Sprite goldLarge;
	public Sprite goldExtraLarge;
	public Sprite goldExtraExtraLarge;
	public Sprite showAd;
	public Sprite levelUp;
	public Sprite welcome;
	public Sprite premium;
	public Sprite christmas;
	public Sprite adminGift;

	/// <summary>
	/// Returns true after showing a notice when the purchase client is not connected, so callers
	/// must stop. When that notice closes, time restarts (if stopTime) and billing is initialised
	/// again for a later attempt. Returns false and shows nothing when connected.
	/// </summary>
	public bool ShowEnableBilling(CanvasGroup parent = null, bool stopTime = false)
	{
		if (!UM_InAppPurchaseManager.Client.IsConnected)
		{
			if(stopTime)
			{
				WelrinorSingleton<TimeScalor>.Instance.StopTime();
			}
			var des = TextStrings.Get(rowIds.ID_NO_INTERNET);
			var title = "Baby Bubble Bird";
			// The default text speaks of missing internet. Only when the network is reachable is
			// billing itself the problem, so the text and title switch to asking the player to
			// enable in-app purchases.
			if(WelrinorSingleton<WelrinorReachability>.Instance.IsReachable)
			{
				des = TextStrings.Get(rowIds.ID_ENABLE_IAP);
				title = TextStrings.Get(rowIds.ID_ENABLE_BILLING);
			}		
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(des, title, null, true).Closed += (buttonText) =>
			{
				if(stopTime)
				{
					WelrinorSingleton<TimeScalor>.Instance.StartTime();
				}
				WelrinorSingleton<BillingManager>.Instance.Initialize();
			};
			return true;
		}

		return false;
  }

  public IWelrinorDialog BuyItem(string itemSku, string title = null, string message = null, CanvasGroup parent = null, bool stopTime = true)
  {
		// A null return means no buy dialog was opened, either because the billing notice was
		// shown instead or because the SKU is unknown.
		if (ShowEnableBilling(parent, stopTime))
		{
			return null;
		}
		
    var item = UM_InAppPurchaseManager.GetProductById(itemSku);
		if(item == null)
		{
			WelrinorLog.Error(gameObject.name + " : Invalid sku:" + itemSku);
			return null;
		}

		if(string.IsNullOrEmpty(title))
		{
      title = GetItemTitle(itemSku);
		}
		if(string.IsNullOrEmpty(message))
		{
      message = GetItemDescription(itemSku);
		}

		var price = item.LocalizedPrice;
    // The same string is later compared with the pressed button's text, so it must stay the one
    // passed as the button label.
    var buyText = WelrinorRandom.pickRandom(TextStrings.Get(rowIds.ID_BUY), price, price);
		
		if(stopTime)
		{
			WelrinorSingleton<TimeScalor>.Instance.StopTime();
		}
		IWelrinorDialog di = null;
		// The three pack SKUs get the themed boost dialog with their reward contents; every other
		// SKU uses the generic dialog with one buy button.
		if(itemSku == "WelcomePack" || itemSku == "PremiumPack" || itemSku == "ChristmasPack")
		{
			di = WelrinorSingletonSafe<WelrinorDialog>.Instance.ShowBoost(GetTheme(itemSku), GetItemIcon(itemSku), message, WelrinorSingleton<BillingManager>.Instance.GetRewardNumber(itemSku), title, buyText);
		}
		else
		{
			di = WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(message, title, new string[] { buyText }, true, GetItemIcon(item.id), parent);
		}
			
		// Closing the dialog in any way restarts time if it was stopped. Only a press whose text
		// equals buyText logs the analytics event and starts the purchase.
		di.SubscribeClosed(buttonText =>
		{
			if (!string.IsNullOrEmpty(buttonText) && buttonText.Equals(buyText))
			{
				GoogleAnalytics.Client.SendEventHit("Button", "BuyDialog", item.id, 1);
				WelrinorSingleton<BillingManager>.Instance.Purchase(item.id);
			}

			if(stopTime)
			{
				WelrinorSingleton<TimeScalor>.Instance.StartTime();
			}
		});

		return di;
  }
	/// <summary>
	/// Maps a pack SKU to its dialog theme; any SKU other than PremiumPack or ChristmasPack falls
	/// back to WELCOME.
	/// </summary>
	private WelrinorPackDialogUI.Theme GetTheme(string itemSku)
	{
		if(itemSku == "PremiumPack")
		{
			return WelrinorPackDialogUI.Theme.PREMIUM;
		}
		else if(itemSku == "ChristmasPack")
		{
			return WelrinorPackDialogUI.Theme.CHRISTMAS;
		}
		return WelrinorPackDialogUI.Theme.WELCOME;
	}
	//Quick buy function: get buy dialog info for AI and maybe for listings
  public string GetProbableLevelUpSku()
  {
    var str = "LevelUp1";
    // Spending brackets: up to 3 gives LevelUp1, above 3 up to 20 gives LevelUp2, and above 20
    // gives LevelUp5. For example, 10 spent yields LevelUp2.
    if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() <= 3)
    {
      str = "LevelUp1";
    }
    else if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() <= 20)
    {
      str = "LevelUp2";
    }
    else
    {
      str = "LevelUp5";
    }

    return str;
  }

  public string GetProbableGoldSku()
  {
    // Spending of 20 or more picks one of the two largest gem SKUs by coin flip. From 6 to under
    // 20 it picks GemLarge or GemExtraLarge, and anything less always gives GemMedium.
    if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() >= 20)
    {
      return WelrinorRandom.getRandomBool() ? "GemExtraExtraLarge" : "GemExtraLarge";
    }
    else if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() >= 6)
    {
      return WelrinorRandom.getRandomBool() ? "GemLarge" : "GemExtraLarge";
    }
    else
    {
      return "GemMedium";
    }
  }

	public string GetProbableProductSku()
	{
    var skus = new List<string>();
    // Packs are offered only once both the Bomb and Magic boosts are unlocked. The pack is added
    // seven times next to three gem SKUs, so it fills seven of the ten entries handed to
    // pickRandom; otherwise only the three gem SKUs remain.
    if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb) && WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic))
    {
      if (!(WelrinorSingleton<SeasonalPackManager>.Instance.IsPackPurchased(SeasonalPackManager.PackType.WELCOME)))
      {
        skus.Add("WelcomePack");skus.Add("WelcomePack");skus.Add("WelcomePack");skus.Add("WelcomePack");skus.Add("WelcomePack");skus.Add("WelcomePack");skus.Add("WelcomePack");
      }
      else
      {
        skus.Add("PremiumPack");skus.Add("PremiumPack");skus.Add("PremiumPack");skus.Add("PremiumPack");skus.Add("PremiumPack");skus.Add("PremiumPack");skus.Add("PremiumPack");
      }
    }
    skus.Add("GemExtraExtraLarge");skus.Add("GemExtraLarge");skus.Add("GemLarge");

    return WelrinorRandom.pickRandom(skus);
	}

	public Sprite GetItemIcon(string sku)
	{
		switch (sku)
		{
		    case "GemSmall": 
				return goldSmall;
				case "GemMedium":
				return goldMedium;
				case "GemLarge":
				return goldLarge;
		    case "GemExtraLarge": 
				return goldExtraLarge;
		    case "GemExtraExtraLarge": 
				return goldExtraExtraLarge;
				case "LevelUp1":
				case "LevelUp2":
				case "LevelUp5":
				return levelUp;
		    case "WelcomePack":
				return welcome;
		    case "PremiumPack":
				return premium;
		    case "ChristmasPack":
				return christmas;
			// Unknown SKUs log an error and yield a null icon, which BuyItem passes on to the
			// dialog.
			default:
      WelrinorLog.Error(sku + " has no Icon in Buydialog.GetItemIcon");
			return null;
		}
	}

	public string GetItemTitle(string sku)
	{
		switch (sku)
		{
		    case "GemSmall": 
		    case "GemMedium": 
		    case "GemLarge": 
		    case "GemExtraExtraLarge": 
		    case "GemExtraLarge": 
		    return TextStrings.Get(rowIds.ID_GOLD);
			case "WelcomePack": return TextStrings.Get(rowIds.ID_WELCOME_PACK);
			case "PremiumPack": return TextStrings.Get(rowIds.ID_PREMIUM_PACK);
			case "ChristmasPack": return TextStrings.Get(rowIds.ID_CHRISTMAS_PACK);
		    case "LevelUp1":
		    case "LevelUp2":
		    case "LevelUp5":
		    	return TextStrings.Get(rowIds.ID_LEVEL_UP);
			// An unknown SKU gives an empty title after logging.
			default:
        WelrinorLog.Error(sku + " has no title in Buydialog.GetItemTitle");
				return string.Empty;
		}
	}

	public string GetItemDescription(string sku)
	{
    // The reward is looked up for every SKU, but only the Gem cases use it, inserting its Gold
    // count into the localized text.
    var rew = WelrinorSingleton<BillingManager>.Instance.GetRewardNumber(sku);
		switch (sku)
		{
		    case "GemSmall": 
		    case "GemMedium": 
		    case "GemLarge": 
		    case "GemExtraLarge": 
		    case "GemExtraExtraLarge":
				return TextStrings.GetFmt(rowIds.ID_GET_GOLD, rew.Gold.ToString());
			case "WelcomePack":
				return TextStrings.Get(rowIds.ID_WELCOME_PACK_DESC);
			case "PremiumPack":
				return TextStrings.Get(rowIds.ID_PREMIUM_PACK_DESC);
			case "ChristmasPack":
				return TextStrings.Get(rowIds.ID_CHRISTMAS_PACK_DESC);
		    case "LevelUp1":
		    case "LevelUp2":
		    case "LevelUp5":
				return TextStrings.Get(rowIds.ID_LEVEL_UP_DESCRIPTION);
		    default:
        WelrinorLog.Error(sku + " has no description in Buydialog.GetItemDescription");
		    	return string.Empty;
		}
	}
}
