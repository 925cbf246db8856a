/*
 * Singleton wrapper over the GoogleAnalytics client that fixes a user id, queues raw hits while
 * blocked and builds event, transaction and item hits with shared custom dimensions. Initialize
 * sets BlockAll from LocalAnalytics for new users, records an app-version change and restarts
 * WaitForAdvId. WaitForAdvId waits up to ten seconds for an advertiser id, saves a user id and
 * then calls SendCampaignData. SendCampaignData clears BlockAll, after which Send flushes the
 * queued strings. RefreshPause reruns Initialize when LocalAnalytics reports a session that is not
 * continued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
	public class WelrinorGoogleAnalytics : WelrinorSingleton<WelrinorGoogleAnalytics>
	{
		private const string PP_KEY_USER_ID   = "AnalyticsUserId";

		public static WelrinorGoogleAnalytics Client
		{
			get
			{
				return Instance;
			}
		}

		private const string AppVersionKey = "Version";

		/// <summary>
		/// This is empty from Initialize until WaitForAdvId saves a non-empty id.
		/// </summary>
		public string UserId { get; private set; }

        public bool BlockAll = false;

        /// <summary>
        /// Holds strings passed to Send while BlockAll is true; they go out in arrival order after
        /// the next Send that finds BlockAll false.
        /// </summary>
        private Queue<string> blockedQueue = new Queue<string>();

        /// <summary>
        /// PlayerPrefs flag that makes SubmitOneTimeSystemInfo submit only once for as long as the
        /// stored flag persists.
        /// </summary>
        private const string ppKey = "GaSubmitSystemInfo";

        private Coroutine waitForAdvIdRoutine;

        public void Initialize()
		{
            // SendCampaignData clears this at the end of WaitForAdvId, so for new users Send
            // queues hits during the advertiser-id wait and the extra ten-second delay.
            BlockAll = WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser();

            UserId   = string.Empty;

            UpdateGAVersionAndName();

            // Stopping the previous routine stops a second Initialize, for example from
            // RefreshPause, from running two waits that would both save an id and send campaign
            // data.
            if (waitForAdvIdRoutine != null)
            {
                StopCoroutine(waitForAdvIdRoutine);
            }
            waitForAdvIdRoutine = StartCoroutine(WaitForAdvId());
        }

        protected override void RefreshPause()
        {
            base.RefreshPause();

            if(!WelrinorSingleton<LocalAnalytics>.Instance.IsContinuedSession)
            {
                Initialize();
            }
        }

		//---------------------------------------
		IEnumerator WaitForAdvId()
		{
			// wait for client get it's advertiser id
			float start = Time.realtimeSinceStartup;
			// The loop exits as soon as an advertiser id exists or 10 s of real time pass.
			// realtimeSinceStartup ignores timeScale, so a paused game still times out.
			while (!WelrinorSingleton<WelrinorIdentifiers>.Instance.HasAdvId && Time.realtimeSinceStartup - start < 10.0f)
			{
				yield return null;
			}

			// A stored id wins over the advertiser id, so a user keeps the same id across
			// launches. A fresh GUID is used only when neither exists, and SaveUserId then stores
			// it too.
			if (PlayerPrefs.HasKey(PP_KEY_USER_ID))
			{
				SaveUserId(PlayerPrefs.GetString(PP_KEY_USER_ID));
			}
			else if (WelrinorSingleton<WelrinorIdentifiers>.Instance.HasAdvId)
			{
				SaveUserId(WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId);
			}
			else
			{
				// to avoid all the same
				SaveUserId(System.Guid.NewGuid().ToString());
			}
            // For new users, GA SendCampaignData should be delayed sufficiently.
            if (BlockAll)
            {
                // WaitForSeconds uses scaled time, unlike the wait loop above.
                yield return new WaitForSeconds(10);
            }

			SendCampaignData();
		}

		void SaveUserId(string id)
		{
			// An empty id leaves UserId as the empty string set by Initialize and skips the
			// system-info submit.
			if (!string.IsNullOrEmpty(id))
			{
				UserId = id;
                GoogleAnalytics.Client.SetUserId(id);
                PlayerPrefs.SetString(PP_KEY_USER_ID, id);

				SubmitOneTimeSystemInfo();
			}
			else
			{
				WelrinorLog.Error("User id is null");
			}
		}

		public void Send(string stringData)
        {
            if (BlockAll)
            {
                blockedQueue.Enqueue(stringData);
            }
            else
            {
                GoogleAnalytics.Send (stringData);

                // With hits A and B queued, Send(C) after unblocking sends C, then A, then B, so
                // the newest hit goes first.
                while (blockedQueue.Count > 0) // IMPT!!!
				{
                    GoogleAnalytics.Send(blockedQueue.Dequeue());
                }
            }
        }
        
        public void SendCampaignData()
        {
            GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.APPVIEW);

            // Name and medium are set only when the campaign source is non-empty, and the helpers
            // skip empty values.
            if( SetCampaignSource(GoogleAnalytics.Instance.CampaignSource) )
            {
                SetCampaignName(GoogleAnalytics.Instance.CampaignName);
                SetCampaignMedium(GoogleAnalytics.Instance.CampaignContent);
            }

            // BlockAll is cleared before sending so that later Send calls go straight out and
            // drain the queue. This app-view hit goes through the client rather than Send, so it
            // is never queued.
            BlockAll = false;

            GoogleAnalytics.Client.Send();
        }

        private bool SetCampaignSource(string source)
        {
            if( !string.IsNullOrEmpty(source) )
            {
                GoogleAnalytics.Client.SetCampaignSource(source);

                return true;
            }

            return false;
        }

        private void SetCampaignName(string name)
        {
            if( !string.IsNullOrEmpty(name) )
            {
                GoogleAnalytics.Client.SetCampaignName(name);
            }
        }

        private void SetCampaignMedium(string medium)
        {
            if( !string.IsNullOrEmpty(medium) )
            {
                GoogleAnalytics.Client.SetCampaignMedium(medium);
            }
        }

        private void UpdateGAVersionAndName()
        {
			// A first launch reads the default "0", so any real version string counts as an update
			// and is logged once.
			string previousVersion = PlayerPrefs.GetString(AppVersionKey, "0");
			string currentVersion  = UniRate.Instance.applicationVersion;

            if (currentVersion != previousVersion)
            {
                PlayerPrefs.SetString(AppVersionKey, currentVersion);

                AppUpdated(previousVersion, currentVersion);
            }
        }

        private void AppUpdated(string prevVersion, string currentVersion)
        {
			WelrinorLog.Warn("App Updated from : " + prevVersion + " to " + currentVersion);
        }

        //performs a once-off system information submit
        public void SubmitOneTimeSystemInfo()
        {
            // The persisted flag means these device hits and dimensions are submitted once. The
            // flag is set even when an id was missing and only an error was logged.
            if (!WelrinorPlayerPrefs.GetBool(ppKey, false))
            {
                GoogleAnalytics.Client.SendEventHit ("SystemInfo", "Device",
                    string.Format("Model={0}, Name={1},Type={2}, OS={3}, Processor={4}",SystemInfo.deviceModel,
                        SystemInfo.deviceName, SystemInfo.deviceType.ToString(),SystemInfo.operatingSystem, 
                        SystemInfo.processorCount), -1);
                GoogleAnalytics.Client.SendEventHit ("SystemInfo", "systemLanguage", Application.systemLanguage.ToString(),-1);
                GoogleAnalytics.Client.SendEventHit ("SystemInfo", "screen", Screen.currentResolution.ToString(),1);
                if (!string.IsNullOrEmpty(WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId))
                {
                    GoogleAnalytics.Client.SetCustomDimension(Constants.Analytics.CustomDimensions.ADVERTISTING_ID, WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId);
                }
                else
                {
					WelrinorLog.Error("WelrinorGoogleAnalytics: Advertiser id is null");
                }
                if (!string.IsNullOrEmpty(WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId))
                {
                    GoogleAnalytics.Client.SetCustomDimension(Constants.Analytics.CustomDimensions.DEVICE_ID, WelrinorSingleton<WelrinorIdentifiers>.Instance.DeviceId);
                }
                else
                {
					WelrinorLog.Error("WelrinorGoogleAnalytics: DeviceId id is null");
                }

				// The game-service player id is added only when a manager instance exists and its
				// player has a non-empty id; otherwise it is skipped without logging.
				if (SA.Pattern.Singleton<UM_GameServiceManager>.HasInstance &&
					(SA.Pattern.Singleton<UM_GameServiceManager>.Instance.Player != null) &&
					(!string.IsNullOrEmpty(SA.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.PlayerId)))
				{
					GoogleAnalytics.Client.SetCustomDimension(Constants.Analytics.CustomDimensions.GAME_SERVICE_ID, SA.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.PlayerId);
				}

                WelrinorPlayerPrefs.SetBool(ppKey, true);
            }
        }

        public void SendEventHit(string category, string action, string label = "", int val = -1,
            string docTitle = null, string docPath = null)
        {
            GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.EVENT);
            SetCustomHitDimensions();
            GoogleAnalytics.Client.SetEventCategory(category);
            GoogleAnalytics.Client.SetEventAction(action);
            // Label, document title and path go through TruncateMaxLength with 300, 1000 and 1500
            // before being set.
            if (!string.IsNullOrEmpty(label))
            {
                GoogleAnalytics.Client.SetEventLabel(label.TruncateMaxLength(300));
            }
            // -1 is the no-value sentinel, so an event value of exactly -1 is never sent.
            if (val != -1)
            {
                GoogleAnalytics.Client.SetEventValue(val);
            }
            if (!string.IsNullOrEmpty(docTitle))
            {
                GoogleAnalytics.Client.SetDocumentTitle(docTitle.TruncateMaxLength(1000));
            }
            if (!string.IsNullOrEmpty(docPath))
            {
                // A path such as "menu/shop" becomes "/menu/shop", and a path already starting
                // with a slash is kept as is.
                if (!docPath.StartsWith("/"))
                {
                    docPath = "/" + docPath;
                }
                GoogleAnalytics.Client.SetDocumentPath (docPath.TruncateMaxLength(1500));
            }
            GoogleAnalytics.Client.Send();
        }

        public void SendTransactionHit(string id, string affiliation = "", string currencyCode = "",
            float revenue = 0, float shipping = 0f, float tax = 0f)
        {
            // Beta builds still send the transaction, but revenue is zeroed, which also drops the
            // revenue field below.
            if(WelrinorSingleton<AppInfoReader>.Instance.IsBetaVersion())
            {
                revenue = 0f;
            }

            GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.TRANSACTION);
            SetCustomHitDimensions();
            GoogleAnalytics.Client.SetTransactionID(id);
            if(!string.IsNullOrEmpty(affiliation))
            {
                GoogleAnalytics.Client.SetTransactionAffiliation(affiliation);
            }
            if (!string.IsNullOrEmpty(currencyCode))
            {
                GoogleAnalytics.Client.SetCurrencyCode(currencyCode);
            }
            // Zero amounts are left unset rather than sent as 0.
            if (revenue != 0)
            {
                GoogleAnalytics.Client.SetTransactionRevenue(revenue);
            }
            if (shipping != 0)
            {
                GoogleAnalytics.Client.SetTransactionShipping(shipping);
            }
            if (tax != 0)
            {
                GoogleAnalytics.Client.SetTransactionTax(tax);
            }
            GoogleAnalytics.Client.Send();
        }

        public void SendItemHit(string transactionId, string name, string SKU, float price, int quantity = 1,
            string category = "", string currencyCode = "")
        {
            // Beta builds send items with price and quantity 0; unlike the transaction fields,
            // these are always set.
            if(WelrinorSingleton<AppInfoReader>.Instance.IsBetaVersion())
            {
                price    = 0f;
                quantity = 0;
            }

            GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.ITEM);
            SetCustomHitDimensions();
            GoogleAnalytics.Client.SetTransactionID(transactionId);
            GoogleAnalytics.Client.SetItemName (name);
            GoogleAnalytics.Client.SetItemCode(SKU);
            GoogleAnalytics.Client.SetItemPrice(price);
            GoogleAnalytics.Client.SetItemQuantity(quantity);
            if (!string.IsNullOrEmpty(category))
            {
                GoogleAnalytics.Client.SetItemCategory(category);
            }
            if (!string.IsNullOrEmpty(currencyCode))
            {
                GoogleAnalytics.Client.SetCurrencyCode(currencyCode);
            }
            GoogleAnalytics.Client.Send();
        }

        public void SetCustomHitDimensions()
        {
            // Each Send*Hit method here calls this right after CreateHit, so every hit carries the
            // last screen name, the session count and the level.
            GoogleAnalytics.Client.SetScreenName(GoogleAnalytics.Client.lastScreenName);
            GoogleAnalytics.Client.SetCustomDimension(Constants.Analytics.CustomDimensions.SESSION_COUNT, WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount().ToString());
            GoogleAnalytics.Client.SetCustomDimension(Constants.Analytics.CustomDimensions.LEVEL_NUM, GetCurrentOrMaxLevel().ToString());
        }

        public int GetMaxLevel()
        {
            return WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked;
        }

        public int GetCurrentOrMaxLevel()
        {
            // A current level above 0 wins, and 0 or below falls back to the highest unlocked
            // level: current 0 with 12 unlocked reports 12.
            return GlobalData.GetCurrentLevel() > 0 ? GlobalData.GetCurrentLevel() : WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked;
        }
    }
}
