/*
 * Wraps the platform game-service singleton for leaderboards and achievements, gated on the
 * LoginManager connection. The Show methods open the native UI only when connected; otherwise they
 * start a connection instead, so that tap only begins sign-in. Achievement reports compare a count
 * against threshold constants and pass through Check, which also requires progress below 100
 * percent. Finished achievements are therefore skipped, and the next tier can take the report.
 */
using Welrinor;
using SA.Pattern;

/// <summary>
/// This is the implementation of the online leaderboard and achievement
/// </summary>
public class GameServiceManager : WelrinorSingleton<GameServiceManager>
{
	public const string SCORE_LEADERBOARD_ID = "LevelScore";

	//achievements ID

	const int RICH = 50;
	/// <summary>
	/// Together with RICH, these are the gem thresholds for the three Rich tiers. Each is compared
	/// with a strict greater-than, so exactly 50 gems does not unlock Rich.
	/// </summary>
	const int RICHER = 250;
	const int RICHEST = 1000;

	/// <summary>
	/// Level thresholds for the eight level achievements, also compared strictly: level 11 passes
	/// PROTECTOR, level 10 does not.
	/// </summary>
	const int PROTECTOR = 10;
	const int KEEPER = 25;
	const int DEFENDER = 50;
	const int GUARDIAN = 100;
	const int CHAMPION = 200;
	const int KING = 300;
	const int MASTER_MIND = 500;
	const int GENIUS = 1000;

	//********************************
	//PUBLIC
	//********************************
	public void Initialize()
	{

	}
	//leaderboard
	public void ShowLeaderboardsUI()
	{
		// When not connected, PromptConnect starts a sign-in and the UI is not shown on this call.
		if (PromptConnect())
		{
			Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
		}
	}
	public void ShowLeaderboardHighScoreUI()
	{
		if (PromptConnect())
		{
			Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(SCORE_LEADERBOARD_ID);
		}
	}
	//achievements
	public void ShowAchievementUI()
	{
		if (PromptConnect())
		{
			Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
		}
	}
	//all achie
	public bool ReportAllLevelAchievements(int level)
	{
		if (WelrinorSingleton<LoginManager>.Instance.IsConnected)
		{
			// The || chain stops at the first report that returns true, so one call unlocks at
			// most one level achievement, the lowest open tier. A player at level 120 with nothing
			// unlocked gets only Protector, and further calls are needed for Keeper, Defender and
			// Guardian.
			return
			  ReportProtector(level)
			  || ReportKeeper(level)
			  || ReportDefender(level)
			  || ReportGuardian(level)
			  || ReportChampion(level)
			  || ReportKing(level)
			  || ReportMasterMind(level)
			  || ReportGenius(level);
		}

		return false;
	}

	//achievement methods: stars (increment)
	public bool ReportIncrementalStarsAchievement(int stars)
	{
		if (WelrinorSingleton<LoginManager>.Instance.IsConnected)
		{
			//normal
			WelrinorLog.Info("Submitting stars achievement: " + stars);
			// Each tier receives stars as a percentage of its target: 5 stars give 50 for Rookie,
			// whose target is 10. Submission stops at the first tier that Check accepts, so higher
			// tiers are incremented only once the lower ones have reached 100 percent.
			if (SubmitIncremental("Rookie", 100f * stars / 10f))
			{
				return true;
			}
			if (SubmitIncremental("Player", 100f * stars / 25f))
			{
				return true;
			}
			if (SubmitIncremental("Star", 100f * stars / 100f))
			{
				return true;
			}
			if (SubmitIncremental("SuperStar", 100f * stars / 300f))
			{
				return true;
			}
			if (SubmitIncremental("RockStar", 100f * stars / 600f))
			{
				return true;
			}
		}
		//game center doesn't have normal achievements yet
		return false;
	}

	/// <summary>
	/// First reveals a hidden Google Play achievement, found through its Android id from the
	/// settings. It then increments the achievement only if Check allows, and the return value
	/// tells the caller whether this tier took the report.
	/// </summary>
	private bool SubmitIncremental(string id, float currentPercent)
	{
		var achievement = SA.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement(UltimateMobileSettings.Instance.GetAchievementById(id).AndroidId);
		if (achievement != null && achievement.State == GPAchievementState.STATE_HIDDEN)
		{
			Singleton<UM_GameServiceManager>.instance.RevealAchievement(id);
		}

		if (Check(id))
		{
			Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(id, currentPercent);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Rich!
	/// </summary>
	/// <returns><c>true</c>, if gem achievement was reported, <c>false</c> otherwise.</returns>
	/// <param name="gems">Gems.</param>
	public bool ReportRich(long gems)
	{
		// Tiers are tried in order and at most one unlocks per call. Unlocking Rich reveals
		// Richer, and Richer reveals Richest; with Rich already complete, 300 gems goes on to
		// Richer.
		if (gems > RICH && Check("Rich"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Rich");
			Singleton<UM_GameServiceManager>.Instance.RevealAchievement("Richer");
			return true;
		}
		//Richer
		else if (gems > RICHER && Check("Richer"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Richer");
			Singleton<UM_GameServiceManager>.Instance.RevealAchievement("Richest");
			return true;
		}
		//Richest
		else if (gems > RICHEST && Check("Richest"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Richest");
			return true;
		}
		//none
		return false;
	}

	//achievement methods: levels
	public bool ReportProtector(long level)
	{
		if (level > PROTECTOR && Check("Protector"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Protector");
			return true;
		}
		return false;
	}

	public bool ReportKeeper(long level)
	{
		if (level > KEEPER && Check("Keeper"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Keeper");
			return true;
		}
		return false;
	}

	public bool ReportDefender(long level)
	{
		if (level > DEFENDER && Check("Defender"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Defender");
			return true;
		}
		return false;
	}

	public bool ReportGuardian(long level)
	{
		if (level > GUARDIAN && Check("Guardian"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Guardian");
			return true;
		}
		return false;
	}

	public bool ReportChampion(long level)
	{
		if (level > CHAMPION && Check("Champion"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Champion");
			return true;
		}
		return false;
	}

	public bool ReportKing(long level)
	{
		if (level > KING && Check("King"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("King");
			return true;
		}
		return false;
	}

	public bool ReportMasterMind(long level)
	{
		if (level > MASTER_MIND && Check("MasterMind"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("MasterMind");
			return true;
		}
		return false;
	}

	public bool ReportGenius(long level)
	{
		if (level > GENIUS && Check("Genius"))
		{
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Genius");
			return true;
		}
		return false;
	}

	//********************************
	//PRIVATE
	//********************************
	private bool Check(string id)
	{
		// Progress below 100 means the achievement is still open. Combined with the connection
		// check, this is the gate for every report.
		return WelrinorSingleton<LoginManager>.Instance.IsConnected && Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(id) < 100;
	}
	/// <summary>
	/// Returns true only when already connected. Otherwise it triggers Connect and returns false
	/// without waiting for the result.
	/// </summary>
	private bool PromptConnect()
	{
		if (!WelrinorSingleton<LoginManager>.Instance.IsConnected)
		{
			WelrinorSingleton<LoginManager>.Instance.Connect();
			return false;
		}

		return true;
	}
}
