/*
 * Adds coins by passing them to the ItemManager's gem total.
 */
using Welrinor;

public class GlobalCoinsUI : WelrinorSingletonSafe<GlobalCoinsUI>
{
	public void AddCoinsDefault(int coins)
	{
		WelrinorSingleton<ItemManager>.Instance.AddGems(coins);
	}
}
