/*
 * Sets up Chartboost when the component starts, starts ad networks only for non-premium users, and
 * hooks the SDK's interstitial, rewarded-video and more-apps events while the component is
 * enabled. Most handlers are empty. The display and video-completion handlers send Google
 * Analytics events, and every shouldDisplay handler returns true. ShowRewardedVideo stores a
 * reward action, and RewardedVideoCompleted runs it once and then clears it.
 */
using UnityEngine;
using Welrinor;
using System;
using ChartboostSDK;

public class ChartboostState : WelrinorSingletonSafe<ChartboostState> {

	/// <summary>
	/// Pending reward from ShowRewardedVideo, or null when nothing is waiting. A new call replaces
	/// any action still stored.
	/// </summary>
	Action toReward = null;

	void Start(){
		WelrinorLog.Info("Initializing chartboost", null);
		CBSettings.enableLogging(false);
		Chartboost.setAutoCacheAds(true);
		CacheAd();
	}

	/// <summary>
	/// Premium users skip AdMediator.initAdNetworks entirely, so no ad network is started for them
	/// from here.
	/// </summary>
	public void CacheAd(){
		if(!Welrinor.WelrinorSingletonSafe<AdvManager>.Instance.IsPremiumUser()){
			AdMediator.initAdNetworks();
		}
	}

	/// <summary>
	/// The action is stored before showVideo, and RewardedVideoCompleted is called as soon as
	/// showVideo returns. Because that call clears the field, a later didCompleteRewardedVideo
	/// finds null and does not run the same action again.
	/// </summary>
	public void ShowRewardedVideo(Action toReward){
		this.toReward = toReward;
		AdMediator.showVideo();
		RewardedVideoCompleted();
	}

	/// <summary>
	/// Runs the stored action at most once. The field is cleared after the call, so a second
	/// completion with nothing new stored does nothing.
	/// </summary>
	void RewardedVideoCompleted(){
		if(toReward != null){
			toReward();
			toReward = null;
		}
	}

	/// <summary>
	/// Subscribes to the static Chartboost events. Each += here has a matching -= in OnDisable, and
	/// the two lists must stay in step. Otherwise a disabled instance keeps receiving callbacks, or
	/// a handler is added twice on re-enable.
	/// </summary>
	void OnEnable(){
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;

		// Listen to all impression events
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;
		Chartboost.didClickMoreApps += didClickMoreApps;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps += didDisplayMoreApps;
	}

	void OnDisable(){
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;

		Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps -= didDismissMoreApps;
		Chartboost.didCloseMoreApps -= didCloseMoreApps;
		Chartboost.didClickMoreApps -= didClickMoreApps;
		Chartboost.didCacheMoreApps -= didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
	}

	#region interstitialFailures

	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
	}

	void didDismissInterstitial(CBLocation location) {
	}

	void didCloseInterstitial(CBLocation location) {
	}

	void didClickInterstitial(CBLocation location) {
	}
	
	void didCacheInterstitial(CBLocation location) {
	}
	
	/// <summary>
	/// Always true, so this component holds back no interstitial.
	/// </summary>
	bool shouldDisplayInterstitial(CBLocation location) {
		return true;
	}

	void didDisplayInterstitial(CBLocation location) {
		// Counts each shown interstitial as an Advertisement/Interstitial event tagged Chartboost.
		GoogleAnalytics.Client.SendEventHit("Advertisement", "Interstitial", "Chartboost");
	}

	#endregion

	#region moreAppFallBacks

	void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
	}
	
	void didDismissMoreApps(CBLocation location) {
	}
	
	void didCloseMoreApps(CBLocation location) {
	}
	
	void didClickMoreApps(CBLocation location) {
	}
	
	void didCacheMoreApps(CBLocation location) {
	}
	
	bool shouldDisplayMoreApps(CBLocation location) {
		return true;
	}
	
	/// <summary>
	/// Same analytics pattern as interstitials, with the MoreApps action.
	/// </summary>
	void didDisplayMoreApps(CBLocation location) {
		GoogleAnalytics.Client.SendEventHit("Advertisement", "MoreApps", "Chartboost");
	}

	#endregion

	#region videoAds

	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
	}

	void didDismissRewardedVideo(CBLocation location) {
	}
	
	void didCloseRewardedVideo(CBLocation location) {
	}
	
	void didClickRewardedVideo(CBLocation location) {
	}
	
	void didCacheRewardedVideo(CBLocation location) {
	}
	
	bool shouldDisplayRewardedVideo(CBLocation location) {
		return true;
	}
	
	/// <summary>
	/// Sends the Video analytics event first, then hands off to RewardedVideoCompleted, which runs
	/// any reward still stored.
	/// </summary>
	void didCompleteRewardedVideo(CBLocation location, int reward) {
		GoogleAnalytics.Client.SendEventHit("Advertisement", "Video", "Chartboost");

		RewardedVideoCompleted();
	}
	
	void didDisplayRewardedVideo(CBLocation location){
	}
	#endregion
}
