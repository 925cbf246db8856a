// Stand-in for the ad network (the Chartboost SDK) and the studio's ad mediation. No ad is fetched
// or shown: starting the networks caches, and a rewarded video raises the events that a watched
// video raises (should display, did display, did complete, did close).
using System;
using UnityEngine;

namespace ChartboostSDK
{
	/// <summary>
	/// Only the rewarded-video path does anything: ShowRewardedVideo raises its events
	/// synchronously within one call, passing a reward of 1. The other events are declared but
	/// never raised here, and the setup calls only log.
	/// </summary>
	public class CBLocation
	{
		readonly string name;

		public CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		NO_AD_FOUND
	}

	public class CBSettings
	{
		public static void enableLogging(bool enabled)
		{
			Debug.Log("[ads] logging " + (enabled ? "on" : "off"));
		}
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;

		public static void setAutoCacheAds(bool autoCacheAds)
		{
			Debug.Log("[ads] auto caching " + (autoCacheAds ? "on" : "off"));
		}

		internal static void ShowRewardedVideo(CBLocation location)
		{
			if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location))
			{
				return;
			}
			Debug.Log("[ads] rewarded video at " + location);
			didDisplayRewardedVideo?.Invoke(location);
			didCompleteRewardedVideo?.Invoke(location, 1);
			didCloseRewardedVideo?.Invoke(location);
		}
	}
}

public static class AdMediator
{
	public static void initAdNetworks()
	{
		Debug.Log("[ads] ad networks started, ads cached");
	}

	public static void showVideo()
	{
		ChartboostSDK.Chartboost.ShowRewardedVideo(new ChartboostSDK.CBLocation("Default"));
	}
}
