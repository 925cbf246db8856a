public static class GlobalData
{
	/// <summary>
	/// The level being played, set by the bubble play; 0 outside a level.
	/// </summary>
	public static int currentLevel = 0;

	public static int GetCurrentLevel()
	{
		return currentLevel;
	}
}
