/*
 * Gems and lives are kept as decimal text in ObscuredPrefs and parsed on every read; AddGems
 * reads, adds, writes back, then raises CoinManager's change event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

/// <summary>
/// The player's gems (the coins) and lives, kept in ObscuredPrefs.
/// </summary>
public class ItemManager : WelrinorSingleton<ItemManager>
{
	private const string PP_GEMS = "ItemManager.Gems";
	private const string PP_LIFES = "ItemManager.Lifes";

	public static long Gems
	{
		get { return long.Parse(ObscuredPrefs.GetString(PP_GEMS, "0")); }
	}

	public static long Lifes
	{
		// Until lives are stored, the read falls back to AppConfig.INITIAL_LIFE_CAP.
		get { return long.Parse(ObscuredPrefs.GetString(PP_LIFES, AppConfig.INITIAL_LIFE_CAP.ToString())); }
	}

	public void AddGems(int amount)
	{
		// A negative amount subtracts, and no floor at zero is applied.
		ObscuredPrefs.SetString(PP_GEMS, (Gems + amount).ToString());
		WelrinorLog.Info("Gems: " + Gems);
		CoinManager.Instance.CoinsChanged();
	}
}
