/*
 * Counts of bought boosts, read once from a JSON string in ObscuredPrefs on first access and
 * written back whole after each AddBoost.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

/// <summary>
/// The boosts the player has bought, kept in ObscuredPrefs.
/// </summary>
public class BoostManager : WelrinorSingleton<BoostManager>
{
	private const string PP_KEY = "BoostManager.Purchased";

	private Dictionary<BoostType, int> purchased;

	public Dictionary<BoostType, int> boostPurchased
	{
		get
		{
			if (purchased == null)
			{
				// When the key gives nothing back, the counts start empty.
				purchased = WelrinorJsonConvert.DeserializeObscuredPrefs<Dictionary<BoostType, int>>(PP_KEY) ?? new Dictionary<BoostType, int>();
			}
			return purchased;
		}
	}

	public void AddBoost(BoostType boost, int count)
	{
		int had;
		// For a boost not seen before, had stays 0, so the first add stores count itself.
		boostPurchased.TryGetValue(boost, out had);
		boostPurchased[boost] = had + count;
		ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.Serialize(boostPurchased));
	}
}
