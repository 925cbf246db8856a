using System;

namespace Welrinor
{
	/// <summary>
	/// Named events, each due from a time kept in prefs.
	/// </summary>
	public class WelrinorEventManager : WelrinorSingleton<WelrinorEventManager>
	{
		private const string PP_PREFIX = "WelrinorEvent.";

		/// <summary>
		/// True once the event's time has come. An event never registered is registered as due now
		/// when registerIfMissing is set, and is not ready otherwise.
		/// </summary>
		public bool IsReady(string eventName, bool registerIfMissing)
		{
			DateTime due = WelrinorPlayerPrefs.GetDate(PP_PREFIX + eventName, DateTime.MaxValue);
			if (due == DateTime.MaxValue && registerIfMissing)
			{
				due = DateTime.UtcNow;
				WelrinorPlayerPrefs.SetDate(PP_PREFIX + eventName, due);
			}
			return DateTime.UtcNow >= due;
		}

		/// <summary>
		/// Makes the event due again after the given hours from now.
		/// </summary>
		public void ResetRegisterEventHours(string eventName, float hours)
		{
			WelrinorPlayerPrefs.SetDate(PP_PREFIX + eventName, DateTime.UtcNow.AddHours(hours));
		}
	}
}
