using System;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// The ids of this device and its player. Initialize asks the device for the advertising id, which
	/// arrives later; until then WelrinorAdvertiserId is an id made once and kept in prefs.
	/// </summary>
	public class WelrinorIdentifiers : WelrinorSingleton<WelrinorIdentifiers>
	{
		private const string PP_KEY_WELRINOR_ADV_ID = "WelrinorAdvertiserId";

		public string DeviceId { get; private set; }

		public string AndroidId { get; private set; }

		/// <summary>
		/// Null on Android.
		/// </summary>
		public string IosVendorId { get; private set; }

		public string AdvertiserId { get; private set; }

		/// <summary>
		/// Whether the device has answered the request for the advertising id, with an id or without.
		/// </summary>
		public bool AdvIdAnswered { get; private set; }

		public bool HasAdvId
		{
			get { return !string.IsNullOrEmpty(AdvertiserId); }
		}

		public string WelrinorAdvertiserId
		{
			get
			{
				if (HasAdvId)
				{
					return AdvertiserId;
				}
				if (!PlayerPrefs.HasKey(PP_KEY_WELRINOR_ADV_ID))
				{
					PlayerPrefs.SetString(PP_KEY_WELRINOR_ADV_ID, Guid.NewGuid().ToString());
				}
				return PlayerPrefs.GetString(PP_KEY_WELRINOR_ADV_ID);
			}
		}

		public void Initialize()
		{
			DeviceId = SystemInfo.deviceUniqueIdentifier;
			AndroidId = SystemInfo.deviceUniqueIdentifier;
			Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) =>
			{
				if (!string.IsNullOrEmpty(error))
				{
					WelrinorLog.Warn("No advertising id: " + error);
				}
				AdvertiserId = advertisingId;
				AdvIdAnswered = true;
			});
		}

		public string GetIdentifier()
		{
			return DeviceId;
		}
	}
}
