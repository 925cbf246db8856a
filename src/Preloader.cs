using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;
using Welrinor.Dalmelix.API;

/// <summary>
/// The start: the one object of the first scene. It brings up every service once, connects the
/// game services when it may, and loads the home scene.
/// </summary>
public class Preloader : MonoBehaviour
{
	void Start()
	{
		// The first use of LocalAnalytics counts this launch's session, before any service reads it.
		WelrinorLog.Info("Session " + WelrinorSingleton<LocalAnalytics>.Instance.GetAppSessionCount());

		// DalmelixAPI comes first: it brings up the identifiers that the other services read.
		WelrinorSingleton<DalmelixAPI>.Instance.Initialize();
		WelrinorSingleton<AppInfoReader>.Instance.Initialize();
		WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.Initialize();
		WelrinorSingleton<BillingManager>.Instance.Initialize();
		WelrinorSingleton<SaleManager>.Instance.Initialize();
		WelrinorSingleton<AdminGiftChecker>.Instance.Initialize();
		WelrinorSingleton<AppInstallChecker>.Instance.Initialize();
		WelrinorSingleton<LocalNotifications>.Instance.Initialize();
		WelrinorSingleton<LoginManager>.Instance.Initialize();
		WelrinorSingleton<GameServiceManager>.Instance.Initialize();
		WelrinorSingleton<DownloadImage>.Instance.Initialize();

		if (WelrinorSingleton<LoginManager>.Instance.CanAutoConnect())
		{
			WelrinorSingleton<LoginManager>.Instance.Connect();
		}

		SceneManager.LoadScene(Constants.Levels.HOME);
	}
}
