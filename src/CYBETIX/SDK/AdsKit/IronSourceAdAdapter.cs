/*
 * Adapts the IronSource SDK to the calls Advertisement makes and turns SDK events into ShowResult
 * values. The constructor loads the events prefab and reports startup. Setup attaches handlers,
 * initializes the SDK and requests the first interstitial. Every result goes to
 * Advertisement._options.resultCallback, so it reaches the options from the most recent Show, and
 * it is dropped when those are null. After an interstitial closes or fails, another load is
 * requested.
 */
using System;
using UnityEngine;

namespace CYBETIX.SDK.AdsKit
{
public class IronSourceAdAdapter : IAdAdapter
{
	/// <summary>
	/// This runs once per adapter instance, and Advertisement caches that instance, so the events
	/// prefab is instantiated once.
	/// </summary>
	public IronSourceAdAdapter() {
		UnityEngine.Object.Instantiate (Resources.Load("IronSource/Prefabs/IronSourceEventsPrefab"));
		// Log Init Method
		IronSource.Agent.reportAppStarted();

		Debug.Log("Robin ----------------------------------------------1-----------------------------------------------");



		IronSource.Agent.validateIntegration();
		Debug.Log("Robin ----------------------------------------------2-----------------------------------------------");

		IronSource.Agent.shouldTrackNetworkState(true);
	}

	public string SDKVersion(){
		return IronSource.pluginVersion ();
	}

	private void RewardedVideoAdOpenedEvent()
	{
		Debug.Log("[RewardedVideoAdOpenedEvent] ......................");

	}

	/// <summary>
	/// Links a reward event to the close that follows it. It stays true only until that close, so
	/// the next unrewarded view starts from false again.
	/// </summary>
	bool rewarded;

	/// <summary>
	/// Skipped is reported on a close that no reward event came before; a rewarded view has
	/// already reported Finished.
	/// </summary>
	private void RewardedVideoAdClosedEvent()
	{
		Debug.Log("[RewardedVideoAdClosedEvent] ......................");
		if (rewarded) {
			rewarded = false;
		} else if (Advertisement._options != null) {
			Debug.Log("[RewardedVideoAdClosedEvent] ShowResult.Skipped");
			Advertisement._options.resultCallback (ShowResult.Skipped);
		} else {
			Debug.Log("[RewardedVideoAdClosedEvent] can not respon");

		}
	}

	private void RewardedVideoAvailabilityChangedEvent(bool available)
	{
		bool rewardedVideoAvailability = available;
		Debug.Log("............ [RewardedVideoAvailabilityChangedEvent] ......................");

	}

	private void RewardedVideoAdStartedEvent()
	{
		Debug.Log("[RewardedVideoAdStartedEvent] ......................");
	}

	private void RewardedVideoAdEndedEvent()
	{
		Debug.Log("[RewardedVideoAdEndedEvent] ......................");

	}

	/// <summary>
	/// Reports Finished as soon as the reward event arrives, before the close event. The placement
	/// argument is not read.
	/// </summary>
	private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
	{
		rewarded = true;
		if (Advertisement._options != null) {
			Advertisement._options.resultCallback (ShowResult.Finished);
		}
	}

	private void RewardedVideoAdShowFailedEvent(IronSourceError error)
	{
		Debug.Log("RewardedVideoAdShowFailedEvent->" + error.ToString ());
		if (Advertisement._options != null) {
			Advertisement._options.resultCallback (ShowResult.Failed);
		}

	}
 
	/// <summary>
	/// Each call adds another subscription with +=, so calling Setup twice makes each event call
	/// the result callback twice. Handlers are attached before init so they are in place once the
	/// SDK starts raising events.
	/// </summary>
	public void Setup(){
		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

		IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;

		IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
		IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

		IronSource.Agent.init ("YOUR_IRONSOURCE_APP_KEY");

		// Requests the first interstitial right away so that isInterstitialReady can become true
		// before any Show.
		IronSource.Agent.loadInterstitial ();

	}
/// <summary>
/// Placement plays no part in readiness. A type other than the two known ones returns false.
/// </summary>
public bool IsReady(Advertisement.AdsType type, string placement)
		{
		if (type == Advertisement.AdsType.Interstitial) {
			return IronSource.Agent.isInterstitialReady ();
		} else if (type == Advertisement.AdsType.RewardVideo) {
			return IronSource.Agent.isRewardedVideoAvailable ();
		}
		return false;
		

	}
	/// <summary>
	/// A null placement selects the SDK overload without one. An unknown type shows nothing, so no
	/// result callback follows.
	/// </summary>
	public void Show(Advertisement.AdsType type, string placement)
	{
		if (type == Advertisement.AdsType.Interstitial) {
			if (placement == null) {
				IronSource.Agent.showInterstitial ();

			} else {
				IronSource.Agent.showInterstitial (placement);

			}
		} else if (type == Advertisement.AdsType.RewardVideo) {
			if (placement == null) {
				IronSource.Agent.showRewardedVideo ();
			} else {
				IronSource.Agent.showRewardedVideo (placement);

			}
		}
	}

	public void OnApplicationPause(bool isPaused){
		IronSource.Agent.onApplicationPause (isPaused);
	}

	/// <summary>
	/// Calls loadInterstitial again on each load failure and reports Failed to the stored options,
	/// even when no Show is waiting on them.
	/// </summary>
	private void InterstitialAdLoadFailedEvent(IronSourceError error)
	{
		Debug.Log("RewardedVideoAdShowFailedEvent->" + error.ToString ());
		IronSource.Agent.loadInterstitial ();
		if (Advertisement._options != null) {
			Advertisement._options.resultCallback (ShowResult.Failed);
		}

	}

	void InterstitialAdShowSucceededEvent()
	{
		Debug.Log ("InterstitialAdShowSucceededEvent()");

	}

	void InterstitialAdShowFailedEvent(IronSourceError error)
	{
		Debug.Log("InterstitialAdShowFailedEvent->" + error.ToString ());
		// Requests a new interstitial before reporting Failed, so the next Show has one loading.
		IronSource.Agent.loadInterstitial ();
		if (Advertisement._options != null) {
			Advertisement._options.resultCallback (ShowResult.Failed);
		}
	}

	//Invoked when the end user clicked on the interstitial ad
	void InterstitialAdClickedEvent()
	{
		Debug.Log("InterstitialAdClickedEvent()");
	}

	// Called when the interstitial ad is closed.
	void InterstitialAdClosedEvent()
	{
		Debug.Log("InterstitialAdClosedEvent()");
		// Loads the next interstitial, then reports Finished. An interstitial close always counts
		// as Finished because there is no reward to check.
		IronSource.Agent.loadInterstitial ();
		if (Advertisement._options != null) {
			Advertisement._options.resultCallback (ShowResult.Finished);
		}
	}

	//Invoked when the interstitial ad was loaded succesfully.

	private void InterstitialAdReadyEvent()
	{
		Debug.Log("InterstitialAdReadyEvent()");
	}

	private void InterstitialAdOpenedEvent()
	{
		Debug.Log("InterstitialAdOpenedEvent()");
	}

}
}
