// Stand-in for the MoPub ads SDK (ads service, not rebuilt): the callback events and a plain ad network behind them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubManager
{
	public static event Action<string> OnSdkInitalizedEvent;
	public static event Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;
	public static event Action OnConsentDialogLoadedEvent;
	public static event Action<string> OnConsentDialogFailedEvent;
	public static event Action OnConsentDialogShownEvent;
	public static event Action<string, float> OnAdLoadedEvent;
	public static event Action<string, string> OnAdFailedEvent;
	public static event Action<string> OnInterstitialLoadedEvent;
	public static event Action<string, string> OnInterstitialFailedEvent;
	public static event Action<string> OnInterstitialShownEvent;
	public static event Action<string> OnInterstitialDismissedEvent;
	public static event Action<string> OnInterstitialExpiredEvent;
	public static event Action<string> OnRewardedVideoLoadedEvent;
	public static event Action<string, string> OnRewardedVideoFailedEvent;
	public static event Action<string> OnRewardedVideoExpiredEvent;
	public static event Action<string> OnRewardedVideoShownEvent;
	public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
	public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
	public static event Action<string> OnRewardedVideoClosedEvent;

	const string NoFill = "no fill";
	internal static bool initStarted, initialized;
	internal static MoPubBase.Consent.Status consent;
	internal static readonly HashSet<string> interstitials = new HashSet<string>(), rewarded = new HashSet<string>();
	static int generation;

	static MoPubManager() { EngineHost.Resetting += Reset; }

	internal static void Reset()
	{
		generation++;
		initStarted = initialized = false;
		consent = MoPubBase.Consent.Status.Unknown;
		interstitials.Clear();
		rewarded.Clear();
		MoPubAndroid.GdprApplies = MoPubAndroid.FailRequests = false;
		OnSdkInitalizedEvent = null; OnConsentStatusChangedEvent = null; OnConsentDialogLoadedEvent = null;
		OnConsentDialogFailedEvent = null; OnConsentDialogShownEvent = null; OnAdLoadedEvent = null; OnAdFailedEvent = null;
		OnInterstitialLoadedEvent = null; OnInterstitialFailedEvent = null; OnInterstitialShownEvent = null;
		OnInterstitialDismissedEvent = null; OnInterstitialExpiredEvent = null; OnRewardedVideoLoadedEvent = null;
		OnRewardedVideoFailedEvent = null; OnRewardedVideoExpiredEvent = null; OnRewardedVideoShownEvent = null;
		OnRewardedVideoFailedToPlayEvent = null; OnRewardedVideoReceivedRewardEvent = null; OnRewardedVideoClosedEvent = null;
	}

	internal static void Log(string text) { EngineHost.Print("[ads] MoPub " + text); }

	// Runs on a later frame unless the engine was reset in between.
	static void Later(string eventName, string adUnitId, Action raise)
	{
		int g = generation;
		EngineHost.RunNextFrame(() => { if (g != generation) return; Log(eventName + " " + adUnitId); raise(); });
	}

	internal static void Initialize(string adUnitId)
	{
		if (initStarted) return;
		initStarted = true;
		Later("OnSdkInitalizedEvent", adUnitId, () => { initialized = true; OnSdkInitalizedEvent?.Invoke(adUnitId); });
	}

	internal static void SetConsent(MoPubBase.Consent.Status status)
	{
		var old = consent;
		consent = status;
		if (old != status)
			Later("OnConsentStatusChangedEvent", old + " -> " + status, () =>
				OnConsentStatusChangedEvent?.Invoke(old, status, status == MoPubBase.Consent.Status.Consented));
	}

	internal static void RequestBanner(string adUnitId)
	{
		// A loaded banner always reports a height of 50, where the SDK passes the height of the
		// banner it loaded.
		if (MoPubAndroid.FailRequests) Later("OnAdFailedEvent", adUnitId, () => OnAdFailedEvent?.Invoke(adUnitId, NoFill));
		else Later("OnAdLoadedEvent", adUnitId, () => OnAdLoadedEvent?.Invoke(adUnitId, 50f));
	}

	/// <summary>
	/// Each request is answered a frame later by the FailRequests switch alone; no ad network is
	/// asked.
	/// </summary>
	internal static void RequestInterstitial(string adUnitId)
	{
		if (MoPubAndroid.FailRequests)
			Later("OnInterstitialFailedEvent", adUnitId, () => OnInterstitialFailedEvent?.Invoke(adUnitId, NoFill));
		else
			Later("OnInterstitialLoadedEvent", adUnitId, () => { interstitials.Add(adUnitId); OnInterstitialLoadedEvent?.Invoke(adUnitId); });
	}

	internal static void RequestRewarded(string adUnitId)
	{
		if (MoPubAndroid.FailRequests)
			Later("OnRewardedVideoFailedEvent", adUnitId, () => OnRewardedVideoFailedEvent?.Invoke(adUnitId, NoFill));
		else
			Later("OnRewardedVideoLoadedEvent", adUnitId, () => { rewarded.Add(adUnitId); OnRewardedVideoLoadedEvent?.Invoke(adUnitId); });
	}

	// Shown on the next frame; the viewer closes it on the frame after.
	internal static bool ShowInterstitial(string adUnitId)
	{
		if (!interstitials.Remove(adUnitId)) return false;
		Later("OnInterstitialShownEvent", adUnitId, () =>
		{
			OnInterstitialShownEvent?.Invoke(adUnitId);
			Later("OnInterstitialDismissedEvent", adUnitId, () => OnInterstitialDismissedEvent?.Invoke(adUnitId));
		});
		return true;
	}

	// Shown on the next frame; watched to the end on the frame after: reward, then closed.
	internal static bool ShowRewarded(string adUnitId)
	{
		if (!rewarded.Remove(adUnitId)) return false;
		Later("OnRewardedVideoShownEvent", adUnitId, () =>
		{
			OnRewardedVideoShownEvent?.Invoke(adUnitId);
			Later("OnRewardedVideoReceivedRewardEvent", adUnitId, () =>
			{
				// The reward always comes with an empty label and an amount of zero, where the SDK
				// passes the reward the ad unit grants.
				OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "", 0f);
				Log("OnRewardedVideoClosedEvent " + adUnitId);
				OnRewardedVideoClosedEvent?.Invoke(adUnitId);
			});
		});
		return true;
	}

	internal static void ExpireLoaded()
	{
		foreach (var unit in interstitials)
			Later("OnInterstitialExpiredEvent", unit, () => OnInterstitialExpiredEvent?.Invoke(unit));
		foreach (var unit in rewarded)
			Later("OnRewardedVideoExpiredEvent", unit, () => OnRewardedVideoExpiredEvent?.Invoke(unit));
		interstitials.Clear();
		rewarded.Clear();
	}
}
