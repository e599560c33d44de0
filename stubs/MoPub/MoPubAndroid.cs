// Stand-in for the MoPub ads SDK (ads service, not rebuilt): the Android API the game calls, with host knobs.
using System.Linq;
using UnityEngine;

public class MoPubAndroid : MoPubBase
{
	// Host knobs (cleared by EngineHost.Reset): what IsGdprApplicable answers once the SDK is
	// initialised, and whether every ad request fails ("no fill") instead of loading.
	public static bool GdprApplies { get; set; }
	public static bool FailRequests { get; set; }

	// Host knob: the network expires every loaded, unshown interstitial and rewarded video (events on a later frame).
	public static void ExpireLoadedAds() { MoPubManager.Log("ExpireLoadedAds"); MoPubManager.ExpireLoaded(); }

	static MoPubAndroid() { EngineHost.Resetting += MoPubManager.Reset; }

	public static bool? IsGdprApplicable { get { return MoPubManager.initialized ? GdprApplies : (bool?)null; } }

	public static class PartnerApi
	{
		public static void GrantConsent() { MoPubManager.Log("PartnerApi.GrantConsent"); MoPubManager.SetConsent(Consent.Status.Consented); }
		public static void RevokeConsent() { MoPubManager.Log("PartnerApi.RevokeConsent"); MoPubManager.SetConsent(Consent.Status.Denied); }
	}

	// Recorded partner consent: Unknown until granted or revoked.
	public static Consent.Status CurrentConsentStatus { get { return MoPubManager.consent; } }

	public static void InitializeSdk(string adUnitId)
	{
		MoPubManager.Log("InitializeSdk " + adUnitId);
		MoPubManager.Initialize(adUnitId);
	}

	public static void InitializeSdk(SdkConfiguration configuration)
	{
		var settings = (configuration.MediationSettings ?? new MediationSetting[0])
			.Select(s => s.GetType().Name + "{" + string.Join(",", s.Select(p => p.Key + "=" + p.Value)) + "}");
		MoPubManager.Log("InitializeSdk " + configuration.AdUnitId + " " + string.Join(" ", settings));
		MoPubManager.Initialize(configuration.AdUnitId);
	}

	public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) { MoPubManager.Log("LoadBannerPluginsForAdUnits " + string.Join(",", adUnitIds)); }
	public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) { MoPubManager.Log("LoadInterstitialPluginsForAdUnits " + string.Join(",", adUnitIds)); }
	public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { MoPubManager.Log("LoadRewardedVideoPluginsForAdUnits " + string.Join(",", adUnitIds)); }

	public static void CreateBanner(string adUnitId, AdPosition position)
	{
		MoPubManager.Log("CreateBanner " + adUnitId + " " + position);
		MoPubManager.RequestBanner(adUnitId);
	}

	public static void ShowBanner(string adUnitId, bool shouldShow) { MoPubManager.Log("ShowBanner " + adUnitId + " " + shouldShow); }
	public static void DestroyBanner(string adUnitId) { MoPubManager.Log("DestroyBanner " + adUnitId); }

	public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
	{
		MoPubManager.Log("RequestInterstitialAd " + adUnitId);
		MoPubManager.RequestInterstitial(adUnitId);
	}

	public static void ShowInterstitialAd(string adUnitId)
	{
		bool shown = MoPubManager.ShowInterstitial(adUnitId);
		MoPubManager.Log("ShowInterstitialAd " + adUnitId + (shown ? "" : " (none loaded)"));
	}

	public static void RequestRewardedVideo(string adUnitId)
	{
		MoPubManager.Log("RequestRewardedVideo " + adUnitId);
		MoPubManager.RequestRewarded(adUnitId);
	}

	public static bool HasRewardedVideo(string adUnitId) { return MoPubManager.rewarded.Contains(adUnitId); }

	public static void ShowRewardedVideo(string adUnitId)
	{
		bool shown = MoPubManager.ShowRewarded(adUnitId);
		MoPubManager.Log("ShowRewardedVideo " + adUnitId + (shown ? "" : " (none loaded)"));
	}
}
