/*
 * Tests local notification scheduling after a launch, that nothing is scheduled with notifications
 * off, and the analytics hit sent when the game opens from a notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Welrinor;
using Xunit;

public class NotificationTests : GameTest
{
	[Fact]
	public void RemindersTheUpdateNoticeAndSaleNoticesAreScheduledAndALaunchFromOneIsReported()
	{
		Launch(40);
		var pending = AndroidNotificationManager.Instance.LoadPendingNotifications();
		// Fire times are rounded to whole hours from now and sorted. This gives nine
		// notifications: three titled as bonus sales and one as the update notice.
		var hours = pending.Select(n => (int)Math.Round((n.fireDate - DateTime.UtcNow).TotalHours)).OrderBy(h => h);
		Assert.Equal(new[] { 24, 24, 48, 48, 70, 120, 240, 240, 600 }, hours);
		Assert.Equal(3, pending.Count(n => n.title.Contains("Bonus Sale")));
		Assert.Single(pending, n => n.title == "Update available");

		// Relaunching with a pending notification's id as the launch id must produce a
		// Notifications hit carrying its URL-encoded title.
		AndroidNotificationManager.LaunchNotificationId = pending.First().id;
		Relaunch(1);
		Assert.Contains(AnalyticsHits(), h => h.Contains("ec=Notifications&ea=" + System.Net.WebUtility.UrlEncode(pending.First().title)));
	}

	[Fact]
	public void NothingIsScheduledWithNotificationsOff()
	{
		Launch(1);
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.notificationOn = false;
		Host.Run(40);
		Assert.Empty(AndroidNotificationManager.Instance.LoadPendingNotifications());
	}
}
