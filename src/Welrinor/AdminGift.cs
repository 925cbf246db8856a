using System;

namespace Welrinor
{
	/// <summary>
	/// A gift that the studio lists in the config for one device, advertising id or player.
	/// </summary>
	public class AdminGift
	{
		public string Id;
		public string Title;
		public string Message;
		public int AwardCoins;
		public int UnlockTillLevel;
		public string DeviceId;
		public string AdvertiserId;
		public string PlayerId;
		public DateTime ExpiryUtc;
	}
}
