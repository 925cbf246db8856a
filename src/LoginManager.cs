/*
 * Tracks sign-in to the platform game service and decides whether to sign in automatically.
 * Connect attaches handlers for the connected and disconnected events, and either outcome detaches
 * them and re-enables immersive mode. Failed sign-ins are counted in PlayerPrefs, and the count is
 * cleared on success.
 */
using Welrinor;
using SA.Pattern;
using UnityEngine;
/// <summary>
/// This provides the public api for signing in and getting the user picture
/// </summary>
public class LoginManager : WelrinorSingleton<LoginManager>
{
	const string ppKey = "NoLogin";
	int disconnectCount = 0;

	public bool IsEnabled
	{
		get
		{
			if (WelrinorLibSetting.IsAmazonRuntime())
			{
				return false;
			}

			return true;
		}
	}

	public bool IsConnected
	{
		get
		{
			return Singleton<UM_GameServiceManager>.Instance.IsConnected;
		}
	}

	public bool CanAutoConnect()
	{
		// Auto sign-in stops after three recorded disconnects unless the app has had more than 15
		// sessions: 3 disconnects and 10 sessions give false, while 16 sessions give true. The
		// result is always false when IsEnabled is false.
		disconnectCount = PlayerPrefs.GetInt(ppKey, 0);
		return
		    IsEnabled &&
		    (disconnectCount < 3 || WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount() > 15);
	}

	public void Initialize()
	{
	}

	public void Connect()
	{
		WelrinorLog.Warn("Connecting to game service");
		// Removing before adding keeps repeated Connect calls from attaching the handlers twice.
		UM_GameServiceManager.OnPlayerConnected -= OnConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnDisconnected;
		UM_GameServiceManager.OnPlayerConnected += OnConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnDisconnected;
		Singleton<UM_GameServiceManager>.Instance.Connect();
	}

	void OnConnected()
	{
		PlayerPrefs.DeleteKey(ppKey);
		ConnectionFinished();
		Singleton<UM_GameServiceManager>.Instance.LoadFriends();
	}

	void OnDisconnected()
	{
		PlayerPrefs.SetInt(ppKey, ++disconnectCount);
		ConnectionFinished();
	}

	void ConnectionFinished()
	{
		UM_GameServiceManager.OnPlayerConnected -= OnConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnDisconnected;
		Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
	}

	public void LoadNativeUserPhoto(UM_Player user, System.Action<Texture2D> downloaded)
	{
		var texture = user.SmallPhoto;
		if (texture != null)
		{
			downloaded(texture);
		}
		else
		{
			user.SmallPhotoLoaded -= downloaded;
			user.SmallPhotoLoaded += downloaded;
			user.LoadSmallPhoto();
		}
	}
}
