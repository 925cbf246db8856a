/*
 * Schedules local reminder notifications and reports which notification opened the app.
 * Initialize, also reached through RefreshPause, starts at most one scheduling pass per 30
 * minutes. The pass cancels tweens, checks the launch notification id, waits 10 seconds and clears
 * every pending notification. If the user has notifications on, it then schedules one reminder per
 * HOUR_GAP entry plus an update notice. Each reminder gets a random message, localized for
 * non-English players, and may have its title wrapped in an emoji.
 */
namespace Welrinor
{
	using UnityEngine;
	using System.Collections;
	using SA.Pattern;
	using System;
	using System.Collections.Generic;

	public class LocalNotifications : WelrinorSingleton<LocalNotifications>
	{
		public class NotificationMessage{
			public string Title;
			public string Message;
			public string IconName;

			public NotificationMessage(){

			}

			public NotificationMessage(string title, string message){
				Title = title;
				Message = message;
			}

			public NotificationMessage(string title, string message, string iconName){
				Title = title;
				Message = message;
				IconName = iconName;
			}
		}

		public const float NOTIF_DELAY = 5;
		/// <summary>
		/// Test mode divides every delay by 3600 and always adds the emoji, so a 24-hour reminder
		/// fires after 24 seconds.
		/// </summary>
		public bool isTest = false;

		private string[] emoji = new string[]{"♥", "★", "✔", "☻", "✿", "☎"};
		private NotificationMessage[] missYouNotifications;

		/// <summary>
		/// Reminder offsets in hours, each multiplied by 3600 before scheduling: 24 becomes 86400
		/// seconds.
		/// </summary>
		private int[] HOUR_GAP = new int[]{24,48,70,120,240};

		/// <summary>
		/// MinValue makes the very first Initialize pass the 30-minute check.
		/// </summary>
		private DateTime lastInitTime = DateTime.MinValue;
		public void Initialize()
		{
			if(DateTime.UtcNow.Subtract(lastInitTime).TotalMinutes > 30)
			{
				lastInitTime = DateTime.UtcNow;
				StartCoroutine(StartScheduling());
			}
		}

		IEnumerator StartScheduling()
		{
			// Calls OnDestroy to cancel any LeanTween tweens on this object before rescheduling.
			OnDestroy();

			CheckOpenNotificationId();

			yield return new WaitForSeconds(10);

			// Everything pending is cancelled before rescheduling, so repeated passes do not stack
			// duplicates. Turning notifications off also clears what an earlier pass scheduled.
			UM_NotificationController.instance.CancelAllLocalNotifications();
			if(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn)
			{
				StartCoroutine(ScheduleAll(HOUR_GAP));
			}
		}

		protected override void RefreshPause ()
		{
			base.RefreshPause ();
			Initialize();
		}

		void OnDestroy()
		{
			LeanTween.cancel(gameObject);
		}

		/// <summary>
		/// Built once on first use and reused. Schedule copies the picked entry, so the emoji
		/// decoration never changes these cached titles.
		/// </summary>
		NotificationMessage[] MissYouNotifications{
			get{
				if(missYouNotifications == null)
				{
					missYouNotifications = new NotificationMessage[]{
						new NotificationMessage("Baby Bubble Bird", "Little birds feeling trapped, set them free !!!"),
						new NotificationMessage("Baby Bubble Bird", "Time to pop some bubble !!!"),
						new NotificationMessage("Baby Bubble Bird", "Can you rescue my little friends?"),
						new NotificationMessage("Baby Bubble Bird", "Help me rescue little birds"),
						new NotificationMessage("Baby Bubble Bird", "Your little birds are missing you"),
						new NotificationMessage("Help Me", "My birds need your help, rescue them.")
					};
				}
				return missYouNotifications;
			}
		}

		#region 
		public IEnumerator ScheduleAll(DailySale.SaleInfo[] saleList)
		{
			// Invalid sales are skipped but still cost the 5-second wait, since the wait comes
			// before the check.
			foreach(DailySale.SaleInfo sale in saleList)
			{
				yield return new WaitForSeconds(NOTIF_DELAY);
				if(sale.IsValid()){
					Schedule(sale);
				}
			}
		}

		public int Schedule(DailySale.SaleInfo sale)
		{
			if(UM_NotificationController.HasInstance)
			{
				// Seconds until the sale starts, truncated toward zero, and negative once the
				// start has passed.
				int pendingSeconds = (int)sale.start.Subtract(DateTime.UtcNow).TotalSeconds;

				string title = sale.NotificationTitle();

				if(isTest)
				{
					// Integer division: 7200 becomes 2, and anything under 3600 becomes 0, which
					// then hits the error log below.
					pendingSeconds /=3600;
					Debug.Log("--Testing local notifications: "+pendingSeconds+" : "+title);
				}

				// A zero delay is only logged; the notification is still scheduled.
				if(pendingSeconds == 0)
				{
					WelrinorLog.Error("["+pendingSeconds+"] : "+title+" , "+sale.NotificationMessage());
				}

				if(isTest || WelrinorRandom.getRandomWeightageBool(75))
				{
					string tag = WelrinorRandom.pickRandom(emoji);
					title = tag+title+tag;
				}


				UM_NotificationController.instance.ScheduleLocalNotification(title,
				                                                             sale.NotificationMessage(),
				                                                             pendingSeconds);
			}

			return -1;
		}

		public IEnumerator ScheduleAll(int[] pendingHours)
		{
			foreach(int pendingHour in pendingHours)
			{
				yield return new WaitForSeconds(NOTIF_DELAY);
				// With five entries, the last reminder is scheduled about 10 + 5 × 5 = 35 seconds
				// after the pass began.
				Schedule(pendingHour*3600);
			}
			// Update notice at 25 × 24 × 3600 = 2,160,000 seconds, 25 days out. It bypasses
			// Schedule, so it gets no emoji or test-mode scaling.
			UM_NotificationController.instance.ScheduleLocalNotification(TextStrings.Get(Google2u.Localization.rowIds.ID_UPDATE_AVAILABLE_TITLE), TextStrings.Get(Google2u.Localization.rowIds.ID_UPDATE_AVAILABLE_DESC), 25*24*3600);
		}

		int Schedule(int pendingSeconds )
		{
			if(UM_NotificationController.HasInstance)
			{
				NotificationMessage picked = WelrinorRandom.pickRandom(MissYouNotifications);
				NotificationMessage msg = new NotificationMessage(picked.Title, picked.Message, picked.IconName);

				// Non-English players get a fixed title and one of three localized messages,
				// replacing the English pair picked above.
				if(!WelrinorSingletonSafe<TextStrings>.Instance.IsEnglish())
				{
					msg.Title = "Baby Bubble Bird";
					msg.Message = WelrinorRandom.pickRandom(TextStrings.Get(Google2u.Localization.rowIds.ID_NOTI_MSG_1), TextStrings.Get(Google2u.Localization.rowIds.ID_NOTI_MSG_2), TextStrings.Get(Google2u.Localization.rowIds.ID_NOTI_MSG_3));
				}

				if(isTest)
				{
					pendingSeconds /=3600;
					Debug.Log("--Testing local notifications: "+pendingSeconds+" : "+msg.Title);
				}

				if(pendingSeconds == 0)
				{
					WelrinorLog.Error("["+pendingSeconds+"] : "+msg.Title+" , "+msg.Message);
				}

				if(isTest || WelrinorRandom.getRandomWeightageBool(75))
				{
					string tag = WelrinorRandom.pickRandom(emoji);
					msg.Title = tag+msg.Title+tag;
				}


				UM_NotificationController.instance.ScheduleLocalNotification(msg.Title,
				                                                             msg.Message,
				                                                             pendingSeconds);
			}

			return -1;
		}
		#endregion
		 
		private void CheckOpenNotificationId () {
			// The handler is subscribed before the id is requested so the result is not missed. It
			// removes itself after its first call.
			AndroidNotificationManager.instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
			AndroidNotificationManager.instance.LocadAppLaunchNotificationId();
		}
		
		
		void OnNotificationIdLoaded(int id){
			WelrinorLog.Info("Opened application from notification ID: "+id);
			AndroidNotificationManager.instance.OnNotificationIdLoaded -= OnNotificationIdLoaded;
			
			// An id of -1 skips the lookup. Otherwise the first pending notification with the same
			// id supplies the title and message for the analytics event.
			if(id != -1){
				List<LocalNotificationTemplate> localNotifications =  AndroidNotificationManager.instance.LoadPendingNotifications();
				foreach(LocalNotificationTemplate notif in localNotifications){
					if(notif.id == id){
						GoogleAnalytics.Client.SendEventHit("Notifications", notif.title, notif.message);
						break;
					}
				}
			}
		}
	}
}
