/*
 * Drives MoPub banner, interstitial and rewarded video ads on Android for a demo screen. Start
 * initialises the SDK, and one second later it requests an interstitial and a rewarded video; the
 * banner is created only when ShowBanner is called. While the object is enabled, MoPubManager
 * events update the status labels, set the availability flags that the show methods check, and
 * schedule retries after failures. Closing an ad clears its flag and requests the next one
 * straight away.
 */
using UnityEngine;
using UnityEngine.UI;

//if you want to use mopub
public class MopubDemo : MonoBehaviour
{
	/// <summary>
	/// Counts consecutive failed loads since the last success, and is reset to 0 by each loaded
	/// event.
	/// </summary>
	int interstitialRetryCount;
	int rewardedRetryCount;
	bool _isInterstitialAvailable;
	bool _isRewardedVideoAvailable;

	public Text txtBannerStatus, txtInterstitialStatus, txtRewardedStatus;
	/// <summary>
	/// With a cap of 5, the sixth consecutive failure schedules no retry and the label keeps its
	/// retrying text. Only a later explicit load request tries again.
	/// </summary>
	private int maxInterstitialRetryCount = 5;
	private int maxRewardedRetryCount = 5;
	private readonly string bannerAdUnit = "YOUR_BANNER_AD_UNIT_ID";
	private readonly string interstitialAdUnit = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	private readonly string rewardedVideoAdUnit = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

	private void Start ()
	{
		Init ();
		Invoke ("LoadInterstitials", 1f);
		Invoke ("LoadRewardedVideo", 1f);
	}

	

	private void Init ()
	{

		// The SDK is initialised with the banner unit id and one AdMob mediation setting, and
		// plugins are then loaded for each of the three ad units.
		var sdkConfiguration = new MoPubBase.SdkConfiguration
		{
			AdUnitId = bannerAdUnit,
			MediationSettings = new[]
				{
					new MoPubBase.MediationSetting.AdMob
					{
						{ "npa", "1" },
					}
				}
		};

		MoPubAndroid.InitializeSdk (sdkConfiguration);
		MoPubAndroid.LoadBannerPluginsForAdUnits (new string[] { bannerAdUnit });
		MoPubAndroid.LoadInterstitialPluginsForAdUnits (new string[] { interstitialAdUnit });
		MoPubAndroid.LoadRewardedVideoPluginsForAdUnits (new string[] { rewardedVideoAdUnit });
	}

	void LoadBanner ()
	{
		// Creates and shows the banner at the bottom centre every time it runs, including on each
		// failure retry.
		MoPubAndroid.CreateBanner (bannerAdUnit, MoPubBase.AdPosition.BottomCenter);
		MoPubAndroid.ShowBanner (bannerAdUnit, true);
	}

	void LoadInterstitials ()
	{
		MoPubAndroid.RequestInterstitialAd (interstitialAdUnit, string.Empty, string.Empty);
	}

	void LoadRewardedVideo ()
	{
		MoPubAndroid.RequestRewardedVideo (rewardedVideoAdUnit);
	}
	public void ShowBanner ()
	{
		 
		LoadBanner (); 
		 
	}

	public void ShowInterstitials ()
	{
		// When nothing is loaded, the availability check requests a new interstitial instead, and
		// nothing is shown this time.
		if (isInterstitialAvailable ()) {
			MoPubAndroid.ShowInterstitialAd (interstitialAdUnit);
		}

	}

	public void ShowRewardedVideo ()
	{
		 
			if (isRewardedVideoAvailable ()) {
				MoPubAndroid.ShowRewardedVideo (rewardedVideoAdUnit);
			}
		 

	}


	#region Subscribe to Events
	void OnEnable ()
	{
		MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
		MoPubManager.OnAdFailedEvent += OnAdFailedEvent;

		MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
		MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
		MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;

		MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
		MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
		MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
	}

	void OnDisable ()
	{
		MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
		MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;

		MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
		MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
		MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;

		MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
		MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
		MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
	}
	#endregion

	#region Subscribed Event Handlers
	void OnAdLoadedEvent (string adUnitId, float height)
	{
		txtBannerStatus.text = "Banner Loaded.";
	}

	void OnAdFailedEvent (string adUnitId, string error)
	{
		// Banner retries have no cap: every failure schedules LoadBanner again after two seconds.
		Invoke ("LoadBanner", 2f);
		txtBannerStatus.text = "Banner Failed Loading. Retrying.";
	}

	void OnInterstitialLoadedEvent (string adUnitId)
	{
		_isInterstitialAvailable = true;
		interstitialRetryCount = 0;
		txtInterstitialStatus.text = "Interstitial Loaded.";
	}

	void OnInterstitialFailedEvent (string adUnitId, string error)
	{
		if (interstitialRetryCount < maxInterstitialRetryCount) {
			interstitialRetryCount++;
			Invoke ("LoadInterstitials", 1f);
			txtInterstitialStatus.text = "Interstitial Failed Loading. Retrying.";
		}
	}

	void OnInterstitialDismissedEvent (string adUnitId)
	{
		 

		// The flag is cleared before the reload request, so show calls made while the next ad
		// loads find it false.
		_isInterstitialAvailable = false;
		LoadInterstitials ();
		txtInterstitialStatus.text = "Interstitial Dismissed.";
	}

	void OnRewardedVideoLoadedEvent (string adUnitId)
	{
		_isRewardedVideoAvailable = true;
		rewardedRetryCount = 0;
		txtRewardedStatus.text = "Rewarded Loaded.";
	}

	void OnRewardedVideoFailedEvent (string adUnitId, string error)
	{
		if (rewardedRetryCount < maxRewardedRetryCount) {
			rewardedRetryCount++;
			Invoke ("LoadRewardedVideo", 1f);
			txtRewardedStatus.text = "Rewarded Failed Loading. Retrying.";
		}
	}

	void OnRewardedVideoClosedEvent (string adUnitId)
	{
		_isRewardedVideoAvailable = false;
		LoadRewardedVideo ();
		txtRewardedStatus.text = "Rewarded Closed.";
	}
 
	#endregion
 

	/// <summary>
	/// Returns the cached flag. When the flag is false, it also fires a new load request, so even a
	/// plain check has a side effect.
	/// </summary>
	public bool isInterstitialAvailable ()
	{
		if (_isInterstitialAvailable) {
			return true;
		} else {
			LoadInterstitials ();
			return false;
		}
	}

	public bool isRewardedVideoAvailable ()
	{
		// The ad counts as available when either the SDK reports a loaded video or the loaded
		// event has set the flag.
		if (MoPubAndroid.HasRewardedVideo (rewardedVideoAdUnit) || _isRewardedVideoAvailable) {
			return true;
		} else {
			LoadRewardedVideo ();
			return false;
		}
	}

}
