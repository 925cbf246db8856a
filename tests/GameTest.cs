using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Welrinor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a fresh engine and its own data folder, with the device's settings at their
/// defaults.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Folder = Path.Combine(Path.GetTempPath(), "bbb-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Application.advertisingId = "adv-test-id";
		Application.systemLanguage = SystemLanguage.English;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		AndroidNativeUtility.InstalledPackages = new List<string>();
		AndroidNotificationManager.LaunchNotificationId = -1;
		UM_GameServiceManager.SignInFails = false;
		UM_InAppPurchaseManager.BillingAvailable = true;
		// The studio's API goes to a port of this machine where nothing listens, unless a test starts the server.
		WWW.Hosts = "api.gateway.example=http://127.0.0.1:" + FreePort();
		AppConfig.TEST = false;
		WelrinorLibSetting.AmazonBuild = false;
		GlobalData.currentLevel = 0;
		UnityEngine.Random.InitState(7);
		((List<DailySale.SaleInfo>)typeof(DailySale).GetField("sales", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		Host.Reset(Folder);
	}

	public virtual void Dispose()
	{
		Host.Reset(Path.GetTempPath());
		Directory.Delete(Folder, true);
	}

	/// <summary>Starts the game as the example does and runs the given seconds.</summary>
	protected void Launch(float seconds = 1)
	{
		Launcher.Launch(Folder);
		Host.Run(seconds);
	}

	/// <summary>Quits and starts again on the same data folder.</summary>
	protected void Relaunch(float seconds = 1)
	{
		Host.Quit();
		Launch(seconds);
	}

	protected static bool Logged(string text)
	{
		return Host.Log.Any(l => l.Contains(text));
	}

	protected string[] AnalyticsHits()
	{
		string path = Path.Combine(Folder, "analytics.log");
		return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
	}

	protected static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>The server stand-in with the given config, and the studio's API pointed at it.</summary>
	protected DalmelixServer StartServer(string configJson)
	{
		string config = Path.Combine(Folder, "config.json");
		File.WriteAllText(config, configJson);
		int port = FreePort();
		WWW.Hosts = "api.gateway.example=http://127.0.0.1:" + port;
		return new DalmelixServer(port, config);
	}
}
