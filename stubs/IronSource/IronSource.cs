// Stand-in for the ad-network plug-in: a rewarded video and an interstitial that play (nothing shown) over a few frames and raise the plug-in's events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
	static IronSource agent;
	public static IronSource Agent { get { return agent ??= new IronSource(); } }

	/// <summary>
	/// Gives the version of this stub's own assembly, where the plug-in's pluginVersion returns the
	/// plug-in's version string.
	/// </summary>
	public static string pluginVersion() { return typeof(IronSource).Assembly.GetName().Version.ToString(); }

	public string AppKey { get; private set; }
	public bool Paused { get; private set; }
	public int RewardedVideosShown { get; private set; }

	bool rewardedAvailable, interstitialReady, showing;
	readonly Queue<Action> steps = new Queue<Action>();
	Player player;

	// The plug-in ships its events prefab; it carries the events object.
#pragma warning disable CA2255
	[System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
	internal static void RegisterEventsPrefab()
	{
		Engine.RegisterPrefab("IronSource/Prefabs/IronSourceEventsPrefab", () => {
			GameObject go = new GameObject("IronSourceEvents");
			go.AddComponent<IronSourceEvents>();
			return go;
		});
		// A fresh start of the app has a new agent and no event handlers yet.
		Engine.Resetting += () => { agent = null; foreach (var f in typeof(IronSourceEvents).GetFields()) f.SetValue(null, null); };
	}

	public void reportAppStarted() { }

	public void validateIntegration()
	{
		Debug.Log("IronSource integration: events object " + (UnityEngine.Object.FindObjectOfType<IronSourceEvents>() != null ? "present" : "missing")
			+ ", app key " + (AppKey ?? "not set yet"));
	}

	public void shouldTrackNetworkState(bool track) { }

	public void onApplicationPause(bool isPaused) { Paused = isPaused; }

	/// <summary>
	/// The plug-in loads ads in the background and reports availability later through its events
	/// object. Here a rewarded video becomes available at once, and the availability event is
	/// raised inside this call.
	/// </summary>
	public void init(string appKey)
	{
		AppKey = appKey;
		SetRewardedAvailable(true);
	}

	public bool isRewardedVideoAvailable() { EnsurePlayer(); return rewardedAvailable && !showing; }
	public bool isInterstitialReady() { EnsurePlayer(); return interstitialReady && !showing; }

	public void loadInterstitial()
	{
		Steps(() => { interstitialReady = true; IronSourceEvents.Raise(IronSourceEvents.onInterstitialAdReadyEvent); });
	}

	public void showRewardedVideo() { showRewardedVideo("DefaultRewardedVideo"); }

	public void showRewardedVideo(string placementName)
	{
		if (!isRewardedVideoAvailable()) { IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAdShowFailedEvent, new IronSourceError(509, "No rewarded video to show")); return; }
		showing = true;
		SetRewardedAvailable(false);
		Steps(() => IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAdOpenedEvent),
			() => IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAdStartedEvent),
			() => IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAdEndedEvent),
			() => { RewardedVideosShown++; IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAdRewardedEvent, new IronSourcePlacement(placementName)); },
			() => { showing = false; IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAdClosedEvent); },
			() => SetRewardedAvailable(true));
	}

	public void showInterstitial() { showInterstitial("DefaultInterstitial"); }

	public void showInterstitial(string placementName)
	{
		if (!isInterstitialReady()) { IronSourceEvents.Raise(IronSourceEvents.onInterstitialAdShowFailedEvent, new IronSourceError(509, "No interstitial loaded")); return; }
		showing = true;
		interstitialReady = false;
		Steps(() => IronSourceEvents.Raise(IronSourceEvents.onInterstitialAdOpenedEvent),
			() => IronSourceEvents.Raise(IronSourceEvents.onInterstitialAdShowSucceededEvent),
			() => { showing = false; IronSourceEvents.Raise(IronSourceEvents.onInterstitialAdClosedEvent); });
	}

	void SetRewardedAvailable(bool available)
	{
		if (rewardedAvailable == available) return;
		rewardedAvailable = available;
		IronSourceEvents.Raise(IronSourceEvents.onRewardedVideoAvailabilityChangedEvent, available);
	}

	// Queues steps that run one a frame, driven by a kept object (made again if a fresh start destroyed it).
	void Steps(params Action[] more)
	{
		EnsurePlayer();
		foreach (Action step in more) steps.Enqueue(step);
	}

	void EnsurePlayer()
	{
		if (player != null) return;
		GameObject go = new GameObject("IronSource Ad Player");
		UnityEngine.Object.DontDestroyOnLoad(go);
		player = go.AddComponent<Player>();
	}

	class Player : MonoBehaviour
	{
		void Update()
		{
			if (!Agent.Paused && Agent.steps.Count > 0) Agent.steps.Dequeue()();
		}
	}
}

// The events object the plug-in's events prefab carries; the events themselves are static delegates the stand-in raises.
public class IronSourceEvents : MonoBehaviour
{
	public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
	public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent, onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent;
	public static Action onInterstitialAdReadyEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;

	internal static void Raise(Action e) { e?.Invoke(); }
	internal static void Raise<T>(Action<T> e, T arg) { e?.Invoke(arg); }
}

/// <summary>
/// Holds only the placement name. The plug-in's placement also carries the reward name and amount.
/// </summary>
public class IronSourcePlacement
{
	readonly string placementName;
	public IronSourcePlacement(string placementName) { this.placementName = placementName; }
	public override string ToString() { return placementName; }
}

/// <summary>
/// Code and description show only through ToString here, where the plug-in's error class also has
/// getters for them.
/// </summary>
public class IronSourceError
{
	readonly int code;
	readonly string description;
	public IronSourceError(int code, string description) { this.code = code; this.description = description; }
	public override string ToString() { return code + " : " + description; }
}
