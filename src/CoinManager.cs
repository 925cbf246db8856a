using Welrinor;

/// <summary>
/// The coins are the ItemManager's gems.
/// </summary>
public class CoinManager : BaseCoinManager
{
	/// <summary>
	/// Kept on the ItemManager's object, so it lives as long as the gems it counts.
	/// </summary>
	public static CoinManager Instance
	{
		get
		{
			var items = WelrinorSingleton<ItemManager>.Instance;
			return items.GetComponent<CoinManager>() ?? items.gameObject.AddComponent<CoinManager>();
		}
	}

	public override int GetCoins()
	{
		return (int)ItemManager.Gems;
	}
}
