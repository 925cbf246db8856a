using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrinor;
using Welrinor.Dalmelix.API;

/// <summary>
/// The start: the one object of the first scene. It brings up every service once, connects the
/// game services when it may, and loads the home scene once the ids that the admin gifts match
/// are known.
/// </summary>
public class Preloader : MonoBehaviour
{
	bool signInFinished = true;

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
			signInFinished = false;
			UM_GameServiceManager.OnPlayerConnected += SignInFinished;
			UM_GameServiceManager.OnPlayerDisconnected += SignInFinished;
			WelrinorSingleton<LoginManager>.Instance.Connect();
		}

		StartCoroutine(LoadHome());
	}

	void SignInFinished()
	{
		UM_GameServiceManager.OnPlayerConnected -= SignInFinished;
		UM_GameServiceManager.OnPlayerDisconnected -= SignInFinished;
		signInFinished = true;
	}

	/// <summary>
	/// Waits for the sign-in and for the advertising id (at most 10 s), then checks the gifts again,
	/// so that the check that the home load reads matches the player id and the advertising id too.
	/// </summary>
	IEnumerator LoadHome()
	{
		float start = Time.realtimeSinceStartup;
		while (!signInFinished || (!WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvIdAnswered && Time.realtimeSinceStartup - start < 10.0f))
		{
			yield return null;
		}
		WelrinorSingleton<AdminGiftChecker>.Instance.Check();
		SceneManager.LoadScene(Constants.Levels.HOME);
	}
}
