/*
 * Snapshot of the player's store items, serialized to JSON: gems and lives from ItemManager and
 * purchased boosts from BoostManager.
 */
namespace Welrinor
{
	using Newtonsoft.Json;
	using System.Collections.Generic;

	public class GameStoreData
	{
		public long Gems {get;set;}
		public long Life {get;set;}
		public Dictionary<BoostType, int> Boosts {get;set;}

		public void Initialize()
		{
			Gems = ItemManager.Gems;
			Life = ItemManager.Lifes;
			// Boosts is left unchanged when no BoostManager exists, and ToJson omits it if it is
			// still null.
			if(WelrinorSingleton<BoostManager>.HasInstance)
				Boosts = WelrinorSingleton<BoostManager>.Instance.boostPurchased;
		}

		public static void LoadedFromCloud(GameStoreData cloud)
		{
		}

		public string ToJson(Formatting format = Formatting.None)
		{
			return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
		}
	}
}
