using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welrinor;
using Xunit;

public class EngineTests : GameTest
{
	public class Probe : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		void Awake() { calls.Add("Awake"); }
		void OnEnable() { calls.Add("OnEnable"); }
		void Start() { calls.Add("Start"); }
		void Update() { calls.Add("Update"); }
		void OnDisable() { calls.Add("OnDisable"); }
		void OnDestroy() { calls.Add("OnDestroy"); }

		public IEnumerator Wait(float seconds, bool real)
		{
			float start = Time.realtimeSinceStartup;
			if (real)
			{
				while (Time.realtimeSinceStartup - start < seconds)
				{
					yield return null;
				}
			}
			else
			{
				yield return new WaitForSeconds(seconds);
			}
			calls.Add("waited");
		}
	}

	[Fact]
	public void MessagesComeInUnitysOrder()
	{
		var probe = new GameObject("probe").AddComponent<Probe>();
		Host.Frame();
		probe.gameObject.SetActive(false);
		probe.gameObject.SetActive(true);
		Object.Destroy(probe.gameObject);
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnEnable", "OnDisable", "OnDestroy" }, probe.calls);
		Assert.True(probe == null);
		Assert.True(probe.gameObject == null);
	}

	[Fact]
	public void ScaledWaitsStopWithTimeButRealTimeGoesOn()
	{
		var scaled = new GameObject("a").AddComponent<Probe>();
		var real = new GameObject("b").AddComponent<Probe>();
		scaled.StartCoroutine(scaled.Wait(1, false));
		real.StartCoroutine(real.Wait(1, true));
		Time.timeScale = 0;
		Host.Run(2);
		Assert.DoesNotContain("waited", scaled.calls);
		Assert.Contains("waited", real.calls);
		Time.timeScale = 1;
		Host.Run(1.1f);
		Assert.Contains("waited", scaled.calls);
	}

	[Fact]
	public void PlayerPrefsAreKeptInTheDataFolder()
	{
		PlayerPrefs.SetInt("kept", 5);
		Host.Reset(Folder);
		Assert.Equal(5, PlayerPrefs.GetInt("kept", 0));
	}

	[Fact]
	public void WelrinorTimeConvertsUnixMillisecondsBothWays()
	{
		var date = new System.DateTime(2024, 3, 5, 10, 0, 0, System.DateTimeKind.Utc);
		Assert.Equal(1709632800000d, WelrinorTime.ToUnixTime(date));
		Assert.Equal(date, WelrinorTime.FromUnixTime(1709632800000d));
		Time.timeScale = 0;
		Host.Run(1);
		Assert.Equal(0f, WelrinorTime.getTime());
		Assert.Equal(1f, WelrinorTime.getTime(true), 3);
	}
}
