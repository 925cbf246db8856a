/*
 * Decides whether the downloaded config holds an unused, unexpired gift addressed to this device,
 * advertiser ID or game-service player, and hands it out. Initialize subscribes Check to config
 * updates, loads the saved list of redeemed gift IDs, and runs Check, which sets MyGiftAvailable
 * and raises Checked. When a scene loads and it is the home scene with a gift available, AwardGift
 * shows that gift's dialog. Pressing OK grants gems and level unlocks, records the ID, saves the
 * list and runs Check again. The used-ID list links IsValidGift to the award path and is stored as
 * JSON in ObscuredPrefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;
using Welrinor;
using Newtonsoft.Json;
using SA.Pattern;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdminGiftChecker : WelrinorSingleton<AdminGiftChecker>
{
	private const string PP_GIFT_ID_USED = "AdminGiftUsed";

	public bool MyGiftAvailable;

	private List<string> giftUsed = new List<string>();

	/// <summary>
	/// The empty delegate lets Checked() be invoked without a null check even when nothing has
	/// subscribed.
	/// </summary>
	public static Action Checked = delegate
	{
	};

	public void Initialize()
	{
		// Removing before adding keeps repeated Initialize calls from subscribing Check more than
		// once.
		ConfigDownloader.ConfigUpdated -= Check;
		ConfigDownloader.ConfigUpdated += Check;
		// On first run the key is absent, so the empty list is saved first and ReadList always has
		// a value to deserialize.
		if (!ObscuredPrefs.HasKey(PP_GIFT_ID_USED))
		{
			SaveList();
		}
		ReadList();
		Check();
	}

	protected override void RefreshPause()
	{
		base.RefreshPause();
		Check();
	}

	private void OnDestroy()
	{
		LeanTween.cancel(gameObject);
	}

	public void Check()
	{
		// Resetting first leaves the flag false when toAward is null or no gift matches. The loop
		// stops at the first gift that is both addressed here and still valid.
		MyGiftAvailable = false;
		if (WelrinorSingleton<ConfigDownloader>.Instance.config.toAward != null)
		{
			foreach (AdminGift toAward in WelrinorSingleton<ConfigDownloader>.Instance.config.toAward)
			{
				if (IsItMine(toAward) && IsValidGift(toAward))
				{
					WelrinorLog.Warn("I have a personal gift from admin");
					MyGiftAvailable = true;
					break;
				}
			}
		}
		Checked();
	}

	public void AwardGift()
	{
		foreach (AdminGift toAward in WelrinorSingleton<ConfigDownloader>.Instance.config.toAward)
		{
			if (IsItMine(toAward) && IsValidGift(toAward))
			{
				AwardGift(toAward);
				break;
			}
		}
	}

	private void AwardGift(AdminGift gift)
	{
		// A gift with an empty message gets no dialog, so it is neither granted nor recorded by
		// this method.
		if (!string.IsNullOrEmpty(gift.Message))
		{
			WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(gift.Message, gift.Title, new string[]
			{
				TextStrings.Get(Google2u.Localization.rowIds.ID_OK)
			}, true, WelrinorSingletonSafe<BuyDialog>.Instance.adminGift).Closed += delegate(string buttonText)
			{
				// The reward runs only when the closing button's text equals the localized OK
				// string.
				if (buttonText == TextStrings.Get(Google2u.Localization.rowIds.ID_OK))
				{
					if (gift.AwardCoins != 0)
					{
						WelrinorSingleton<ItemManager>.Instance.AddGems(gift.AwardCoins);
					}
					if (gift.UnlockTillLevel > 0)
					{
						WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(gift.UnlockTillLevel);
					}
					// The ID is recorded and saved before Check, so IsValidGift rejects this gift
					// on the re-check and on every later run that reads the saved list.
					giftUsed.Add(gift.Id);
					SaveList();
					MyGiftAvailable = false;
					GoogleAnalytics.Client.SendEventHit("AdminGift", "Redeemed", gift.Id);
					Check();
				}
			};
		}
	}

	/// <summary>
	/// Any one of three identifiers is enough. An empty gift field is skipped, so it never matches
	/// an empty local value, and the player check also needs a game-service manager instance with a
	/// signed-in player.
	/// </summary>
	private bool IsItMine(AdminGift gift)
	{
		if (!string.IsNullOrEmpty(gift.DeviceId) && gift.DeviceId == WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId)
		{
			return true;
		}
		if (!string.IsNullOrEmpty(gift.AdvertiserId) && gift.AdvertiserId == WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId)
		{
			return true;
		}
		if (!string.IsNullOrEmpty(gift.PlayerId) && Singleton<UM_GameServiceManager>.HasInstance && Singleton<UM_GameServiceManager>.Instance.Player != null && gift.PlayerId == Singleton<UM_GameServiceManager>.Instance.Player.PlayerId)
		{
			return true;
		}
		return false;
	}

	private bool IsValidGift(AdminGift gift)
	{
		if (giftUsed.Contains(gift.Id))
		{
			WelrinorLog.Warn("Already used this gift: " + gift.Id);
			return false;
		}
		// The comparison is strict: a gift whose ExpiryUtc is earlier than the current UTC time is
		// rejected, and one exactly equal to it still passes.
		if (gift.ExpiryUtc < DateTime.UtcNow)
		{
			WelrinorLog.Warn("Gift is expired: " + gift.Id);
			return false;
		}
		return true;
	}

	private void OnLevelWasLoaded(int level)
	{
		// The gift is offered only when the active scene's build index is Constants.Levels.HOME.
		if (SceneManager.GetActiveScene().buildIndex == Constants.Levels.HOME && MyGiftAvailable)
		{
			AwardGift();
		}
	}

	private void SaveList()
	{
		ObscuredPrefs.SetString(PP_GIFT_ID_USED, JsonConvert.SerializeObject(giftUsed));
	}

	private void ReadList()
	{
		// The whole in-memory list is replaced with the stored contents.
		giftUsed = JsonConvert.DeserializeObject<List<string>>(ObscuredPrefs.GetString(PP_GIFT_ID_USED));
	}
}
