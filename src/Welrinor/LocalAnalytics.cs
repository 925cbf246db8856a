using System;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// What the device knows of its player, kept in prefs: the session count, and the in-app spend.
	/// A launch starts a session, and so does a resume after 30 minutes away; a sooner resume
	/// continues the session.
	/// </summary>
	public class LocalAnalytics : WelrinorSingleton<LocalAnalytics>
	{
		private const string PP_SESSIONS = "LocalAnalytics.Sessions";
		private const string PP_DOLLARS = "LocalAnalytics.Dollars";
		private const double NEW_SESSION_MINUTES = 30;

		/// <summary>
		/// The numbers for the support mail.
		/// </summary>
		public class Data
		{
			public int Sessions { get; set; }
			public float Dollars { get; set; }
		}

		private bool counted;
		private DateTime pauseTime;

		public bool IsContinuedSession { get; private set; }

		public Data LocalData
		{
			get { return new Data { Sessions = GetAppSessionCount(), Dollars = PlayerPrefs.GetFloat(PP_DOLLARS, 0) }; }
		}

		// The first use in a launch counts the launch's session.
		private void CountLaunch()
		{
			if (!counted)
			{
				counted = true;
				PlayerPrefs.SetInt(PP_SESSIONS, PlayerPrefs.GetInt(PP_SESSIONS, 0) + 1);
			}
		}

		public int GetAppSessionCount()
		{
			CountLaunch();
			return PlayerPrefs.GetInt(PP_SESSIONS, 0);
		}

		public bool IsNewFreshUser()
		{
			return GetAppSessionCount() == 1;
		}

		/// <summary>
		/// The in-app spend in whole dollars.
		/// </summary>
		public long GetDollarsInAppPurchase()
		{
			return (long)PlayerPrefs.GetFloat(PP_DOLLARS, 0);
		}

		public void AddDollarsInAppPurchase(float dollars)
		{
			PlayerPrefs.SetFloat(PP_DOLLARS, PlayerPrefs.GetFloat(PP_DOLLARS, 0) + dollars);
		}

		protected override void Save()
		{
			base.Save();
			pauseTime = DateTime.UtcNow;
		}

		protected override void RefreshPause()
		{
			base.RefreshPause();
			IsContinuedSession = DateTime.UtcNow.Subtract(pauseTime).TotalMinutes < NEW_SESSION_MINUTES;
			if (!IsContinuedSession)
			{
				PlayerPrefs.SetInt(PP_SESSIONS, GetAppSessionCount() + 1);
			}
		}
	}
}
