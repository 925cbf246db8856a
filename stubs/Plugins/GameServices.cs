// Stand-in for the game services (Stan's Assets' UM_GameServiceManager and the Google Play
// manager): sign-in of a local player, and achievements whose progress is kept in memory. It is not
// the real service: its UIs only print what would open. Its data are the achievement settings below.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPAchievementState
{
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

public class GPAchievement
{
	public GPAchievementState State { get; internal set; }
}

public class UM_Achievement
{
	public string Id { get; internal set; }

	public string AndroidId { get; internal set; }

	internal float progress;

	internal GPAchievement google = new GPAchievement();
}

public class UltimateMobileSettings
{
	static readonly string[] Hidden = { "Richer", "Richest", "SuperStar", "RockStar" };
	static readonly string[] Ids = { "Rich", "Richer", "Richest", "Protector", "Keeper", "Defender", "Guardian", "Champion", "King", "MasterMind", "Genius", "Rookie", "Player", "Star", "SuperStar", "RockStar" };

	internal List<UM_Achievement> achievements;

	public static readonly UltimateMobileSettings Instance = new UltimateMobileSettings();

	UltimateMobileSettings()
	{
		Host.Resetting += Load;
		Load();
	}

	void Load()
	{
		achievements = Ids.Select(id => new UM_Achievement { Id = id, AndroidId = "achievement_" + id.ToLowerInvariant() }).ToList();
		foreach (var a in achievements)
		{
			a.google.State = Hidden.Contains(a.Id) ? GPAchievementState.STATE_HIDDEN : GPAchievementState.STATE_REVEALED;
		}
	}

	public UM_Achievement GetAchievementById(string id)
	{
		return achievements.FirstOrDefault(a => a.Id == id);
	}
}

public class GooglePlayManager : SA.Pattern.Singleton<GooglePlayManager>
{
	public GPAchievement GetAchievement(string achievementId)
	{
		return UltimateMobileSettings.Instance.achievements.Where(a => a.AndroidId == achievementId).Select(a => a.google).FirstOrDefault();
	}
}

public class UM_Player
{
	public event Action<Texture2D> SmallPhotoLoaded;

	public string PlayerId { get; internal set; }

	public Texture2D SmallPhoto { get; private set; }

	public void LoadSmallPhoto()
	{
		Host.OnNextFrame(() =>
		{
			// A new 96 by 96 texture is made on the spot and handed out as the photo; the real
			// manager would download the player's picture from the service.
			SmallPhoto = new Texture2D(96, 96, TextureFormat.ARGB32, false);
			if (SmallPhotoLoaded != null)
			{
				SmallPhotoLoaded(SmallPhoto);
			}
		});
	}
}

public class UM_GameServiceManager : SA.Pattern.Singleton<UM_GameServiceManager>
{
	/// <summary>Setting: sign-in fails (STUB_SIGNIN_FAILS=1).</summary>
	public static bool SignInFails = Environment.GetEnvironmentVariable("STUB_SIGNIN_FAILS") == "1";

	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;

	static UM_GameServiceManager()
	{
		Host.Resetting += () => OnPlayerConnected = OnPlayerDisconnected = null;
	}

	public bool IsConnected { get; private set; }

	public UM_Player Player { get; private set; }

	// The service answers on the next frame.
	public void Connect()
	{
		Host.OnNextFrame(() =>
		{
			IsConnected = !SignInFails;
			Debug.Log("[game services] sign-in " + (IsConnected ? "succeeded" : "failed"));
			if (IsConnected)
			{
				Player = new UM_Player { PlayerId = "player-" + SystemInfo.deviceUniqueIdentifier };
				OnPlayerConnected?.Invoke();
			}
			else
			{
				OnPlayerDisconnected?.Invoke();
			}
		});
	}

	public void LoadFriends()
	{
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("[game services] showing achievements");
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("[game services] showing leaderboards");
	}

	public void ShowLeaderBoardUI(string leaderBoardId)
	{
		Debug.Log("[game services] showing leaderboard " + leaderBoardId);
	}

	public void RevealAchievement(string id)
	{
		var a = UltimateMobileSettings.Instance.GetAchievementById(id);
		if (a.google.State == GPAchievementState.STATE_HIDDEN)
		{
			a.google.State = GPAchievementState.STATE_REVEALED;
		}
		Debug.Log("[game services] revealed " + id);
	}

	public void UnlockAchievement(string id)
	{
		IncrementAchievement(id, 100f);
	}

	/// <summary>percentages is the progress reached, capped at 100.</summary>
	public void IncrementAchievement(string id, float percentages)
	{
		var a = UltimateMobileSettings.Instance.GetAchievementById(id);
		a.progress = Math.Max(a.progress, Math.Min(100f, percentages));
		if (a.progress >= 100f)
		{
			a.google.State = GPAchievementState.STATE_UNLOCKED;
		}
		Debug.Log("[game services] " + id + " at " + a.progress + "%");
	}

	public float GetAchievementProgress(string id)
	{
		return UltimateMobileSettings.Instance.GetAchievementById(id).progress;
	}
}

public class ImmersiveMode : SA.Pattern.Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode()
	{
		Debug.Log("[device] immersive mode on");
	}
}
