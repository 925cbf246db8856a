using Welrinor;

public class ScoreManager : WelrinorSingleton<ScoreManager>
{
	/// <summary>
	/// Unlocks every level up to level; a lower level changes nothing.
	/// </summary>
	public void CheckLevelsAreUnlocked(int level)
	{
		if (level > WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked)
		{
			WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked = level;
		}
	}
}
