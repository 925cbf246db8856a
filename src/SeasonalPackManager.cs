using UnityEngine;
using Welrinor;

/// <summary>
/// Which packs the player has bought, kept in prefs.
/// </summary>
public class SeasonalPackManager : WelrinorSingleton<SeasonalPackManager>
{
	public enum PackType
	{
		WELCOME,
		PREMIUM,
		CHRISTMAS
	}

	public bool IsPackPurchased(PackType pack)
	{
		return PlayerPrefs.GetInt("Pack." + pack, 0) == 1;
	}

	public void SetPackPurchased(PackType pack)
	{
		PlayerPrefs.SetInt("Pack." + pack, 1);
	}
}
