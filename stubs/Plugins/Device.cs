// Stand-ins for the phone's services (Stan's Assets' Android Native and Ultimate Mobile parts):
// local notifications (one pending list kept in the data folder, printed on each change), the
// installed-package check, the share/mail sheet (prints the mail) and the +1 button. They let the
// scripts run; they are not the phone. Device facts are settings with STUB_* defaults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class LocalNotificationTemplate
{
	public int id { get; set; }

	public string title { get; set; }

	public string message { get; set; }

	public DateTime fireDate { get; set; }
}

public class UM_NotificationController : SA.Pattern.Singleton<UM_NotificationController>
{
	internal static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "notifications.json"); }
	}

	internal static List<LocalNotificationTemplate> Pending()
	{
		return File.Exists(FilePath) ? JsonSerializer.Deserialize<List<LocalNotificationTemplate>>(File.ReadAllText(FilePath)) : new List<LocalNotificationTemplate>();
	}

	static void Keep(List<LocalNotificationTemplate> pending)
	{
		File.WriteAllText(FilePath, JsonSerializer.Serialize(pending));
		Debug.Log("[notifications] pending: " + pending.Count + string.Concat(pending.Select(n => "\n  #" + n.id + " " + n.fireDate.ToString("u") + " " + n.title + " - " + n.message)));
	}

	public void CancelAllLocalNotifications()
	{
		Keep(new List<LocalNotificationTemplate>());
	}

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		var pending = Pending();
		var n = new LocalNotificationTemplate { id = pending.Select(p => p.id).DefaultIfEmpty(0).Max() + 1, title = title, message = message, fireDate = DateTime.UtcNow.AddSeconds(seconds) };
		pending.Add(n);
		Keep(pending);
		return n.id;
	}
}

public class AndroidNotificationManager : SA.Pattern.Singleton<AndroidNotificationManager>
{
	/// <summary>Setting: the id of the notification that launched the app (STUB_LAUNCH_NOTIFICATION, -1 for none).</summary>
	public static int LaunchNotificationId = int.TryParse(Environment.GetEnvironmentVariable("STUB_LAUNCH_NOTIFICATION"), out int id) ? id : -1;

	public event Action<int> OnNotificationIdLoaded;

	public void LocadAppLaunchNotificationId()
	{
		Host.OnNextFrame(() => OnNotificationIdLoaded?.Invoke(LaunchNotificationId));
	}

	public List<LocalNotificationTemplate> LoadPendingNotifications()
	{
		return UM_NotificationController.Pending();
	}
}

public class AN_PackageCheckResult
{
	public string packageName { get; internal set; }

	public bool IsSucceeded { get; internal set; }
}

public class AndroidNativeUtility : SA.Pattern.Singleton<AndroidNativeUtility>
{
	/// <summary>Setting: the packages installed on the phone (STUB_INSTALLED_PACKAGES, comma-separated).</summary>
	public static List<string> InstalledPackages = (Environment.GetEnvironmentVariable("STUB_INSTALLED_PACKAGES") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();

	public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

	static AndroidNativeUtility()
	{
		Host.Resetting += () => OnPackageCheckResult = null;
	}

	// The phone answers on the next frame.
	public void CheckIsPackageInstalled(string packageName)
	{
		Debug.Log("[device] is " + packageName + " installed?");
		Host.OnNextFrame(() => OnPackageCheckResult?.Invoke(new AN_PackageCheckResult { packageName = packageName, IsSucceeded = InstalledPackages.Contains(packageName) }));
	}
}

public static class UM_ShareUtility
{
	public static void SendMail(string subject, string body, string recipients)
	{
		Debug.Log("[device] mail to " + recipients + "\nSubject: " + subject + "\n" + body);
	}
}

public enum AN_PlusBtnSize
{
	SIZE_STANDARD
}

public enum AN_PlusBtnAnnotation
{
	ANNOTATION_NONE
}

public class AN_PlusButton
{
	/// <summary>The button made last, for the host to click.</summary>
	public static AN_PlusButton Last;

	readonly string url;

	public event Action ButtonClicked;

	static AN_PlusButton()
	{
		Host.Resetting += () => Last = null;
	}

	public AN_PlusButton(string url, AN_PlusBtnSize btnSize, AN_PlusBtnAnnotation annotation)
	{
		this.url = url;
		Last = this;
	}

	public bool IsShown { get; private set; }

	public void SetGravity(TextAnchor p)
	{
	}

	public void Show()
	{
		IsShown = true;
		Debug.Log("[device] +1 button shown for " + url);
	}

	public void Hide()
	{
		IsShown = false;
		Debug.Log("[device] +1 button hidden");
	}

	public void Refresh()
	{
	}

	/// <summary>The host clicks the last button while it is shown; false when none is shown.</summary>
	public static bool Click()
	{
		if (Last == null || !Last.IsShown)
		{
			return false;
		}
		Last.ButtonClicked?.Invoke();
		return true;
	}
}
