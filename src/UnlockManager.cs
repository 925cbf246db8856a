using System.Collections.Generic;
using UnityEngine;
using Welrinor;

/// <summary>
/// The highest level unlocked (at least 1, kept in prefs), and the level at which each animal and
/// each boost unlocks.
/// </summary>
public class UnlockManager : WelrinorSingleton<UnlockManager>
{
	private const string PP_KEY = "MaxLevelUnlocked";

	private static readonly Dictionary<Animals, int> animalLevels = new Dictionary<Animals, int>
	{
		{ Animals.CHICKEN, 5 },
		{ Animals.DOG, 10 },
		{ Animals.DUCK, 15 },
		{ Animals.PEACOCK, 20 },
		{ Animals.TURTLE, 30 },
		{ Animals.BLUE_BIRD, 40 },
		{ Animals.PELICAN, 50 },
		{ Animals.WOODPECKER, 60 }
	};

	private static readonly Dictionary<BoostType, int> boostLevels = new Dictionary<BoostType, int>
	{
		{ BoostType.Arrow, 3 },
		{ BoostType.Bomb, 8 },
		{ BoostType.Magic, 12 }
	};

	public int MaxLevelUnlocked
	{
		get { return PlayerPrefs.GetInt(PP_KEY, 1); }
		set { PlayerPrefs.SetInt(PP_KEY, value); }
	}

	public bool IsUnlocked(Animals animal)
	{
		return animalLevels.ContainsKey(animal) && MaxLevelUnlocked >= animalLevels[animal];
	}

	public bool IsUnlocked(BoostType boost)
	{
		return MaxLevelUnlocked >= boostLevels[boost];
	}

	/// <summary>
	/// The animal that unlocks at or before level, the latest first; with exact, only one that
	/// unlocks at that level. NONE when there is none.
	/// </summary>
	public Animals ToUnlockAnimal(int level, bool exact)
	{
		Animals ret = Animals.NONE;
		foreach (var pair in animalLevels)
		{
			if ((exact ? pair.Value == level : pair.Value <= level) && (ret == Animals.NONE || pair.Value > animalLevels[ret]))
			{
				ret = pair.Key;
			}
		}
		return ret;
	}
}
