/*
 * Drives banner, interstitial and rewarded-video ads through the MoPub Android plugin as a
 * singleton component. Start initializes the SDK with or without personalized ads, based on a
 * stored consent flag. The SDK-initialized callback then loads the plugins and schedules the first
 * requests. Load, failure, show, expiry and close callbacks keep the public availability flags
 * current and re-request ads through Invoke, so callers check those flags through the Show
 * methods. The isPremiumUser flag is restored in Awake and set by the purchase methods; it blocks
 * banners and interstitials but not rewarded videos. A granted reward is routed by the RewardType
 * string.
 */
using System;

using GameAnalyticsSDK;
using UnityEngine;

public class AdController : Singleton<AdController>
{
	/// <summary>
	/// Set true only by the interstitial-loaded callback and cleared on failure, show, expiry and
	/// dismissal; ShowInterstitial does nothing while it is false.
	/// </summary>
	public bool interstitialAvailable = false;
	public bool RewardedVideoAvailable = false;
	/// <summary>
	/// Set by the caller before ShowRewardedVideo. The reward callback matches it against fixed
	/// case strings, and any other value grants nothing.
	/// </summary>
	public string RewardType;
	/// <summary>
	/// Becomes true on the first banner load and is never cleared here; the purchase methods
	/// destroy the banner only when it is set.
	/// </summary>
	public bool BannerLoaded;
	
	[HideInInspector]
	public bool isPremiumUser;
	
	/// <summary>
	/// Replaced from the remote-config key int_ad_delay once Firebase reports ready, with the
	/// current value passed as the fallback.
	/// </summary>
	public int IntrestitialDelay = 60;
	
	/// <summary>
	/// Each of the three ad units keeps one identifier for all SDK calls; the banner id also keys
	/// the non-personalized SDK configuration.
	/// </summary>
	private readonly string bannerAdUnit = "YOUR_BANNER_AD_UNIT_ID";
	private readonly string interstitialAdUnit = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	private readonly string rewardedVideoAdUnit = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

	/// <summary>
	/// Restores the purchase before Start and before any SDK callback, so OnSdkInitializedEvent
	/// already sees the premium flag when it decides whether to schedule a banner.
	/// </summary>
	private void Awake()
	{
		if (PlayerPrefs.GetInt("NoAdsPurchased", 0) == 1)
		{
			isPremiumUser = true;
		}
	}

	/// <summary>
	/// Each handler attached here is detached in OnDisable as a matching pair. A handler left
	/// attached would keep firing into a disabled or destroyed controller.
	/// </summary>
	void OnEnable()
	{
		MoPubManager.OnSdkInitalizedEvent += OnSdkInitializedEvent;
		MoPubManager.OnConsentStatusChangedEvent += OnConsentStatusChangedEvent;
		MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoadedEvent;
		MoPubManager.OnConsentDialogFailedEvent += OnConsentDialogFailedEvent;
		MoPubManager.OnConsentDialogShownEvent += OnConsentDialogShownEvent;

		// Subscribe to Ad events
		MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
		MoPubManager.OnAdFailedEvent += OnAdFailedEvent;

		// Subscribe to Interstitial events
		MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
		MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
		MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
		MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
		MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

		// Observe Rewarded Video events
		MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
		MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
		MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
		MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
		MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
		MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
		MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;


		// Subscribe to Delegate to GDPR consent
		GDPRConsentManager.OnGDPRVerified += OnGDPRVerifiedEvent;

		FirebaseController.OnFirebaseRemoteConfigServiceReady += OnFirebaseRemoteConfigServiceReadyEvent;
	}

	private void OnDisable()
	{
		MoPubManager.OnSdkInitalizedEvent -= OnSdkInitializedEvent;
		MoPubManager.OnConsentStatusChangedEvent -= OnConsentStatusChangedEvent;
		MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoadedEvent;
		MoPubManager.OnConsentDialogFailedEvent -= OnConsentDialogFailedEvent;
		MoPubManager.OnConsentDialogShownEvent -= OnConsentDialogShownEvent;

		// Unsubscribe from Ad events
		MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
		MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;

		// Unsubscribe from Interstitial events
		MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
		MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
		MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
		MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
		MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

		// Stop observing Rewarded Video events
		MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
		MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
		MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
		MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
		MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
		MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
		MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;

		
		// Unsubscribe from GDPR consent
		GDPRConsentManager.OnGDPRVerified -= OnGDPRVerifiedEvent;
		FirebaseController.OnFirebaseRemoteConfigServiceReady -= OnFirebaseRemoteConfigServiceReadyEvent;
	}

	private void MoPubManager_OnInterstitialExpiredEvent(string obj)
	{
	}

	/// <summary>
	/// Any nonzero stored value counts as consent. A missing key reads as 0, so a fresh install
	/// starts with non-personalized ads.
	/// </summary>
	private void Start()
	{
		bool isPersonalizedContentAllowed = PlayerPrefs.GetInt("isPersonalizedContentallowed", 0) == 0 ? false : true;
		InitMopub(isPersonalizedContentAllowed);
	}

	/// <summary>
	/// True grants partner consent and starts GameAnalytics; false revokes consent and ends the
	/// analytics session. The SDK's personalization mode is chosen only once in Start, so a change
	/// here does not rerun InitMopub.
	/// </summary>
	void OnGDPRVerifiedEvent(bool status)
	{
		if (status)
		{
			// Grant partner consent.
			MoPubAndroid.PartnerApi.GrantConsent();

			// Initialize GA Services.
			GameAnalytics.Initialize();
		}
		else
		{
			// Revoke partner consent.
			MoPubAndroid.PartnerApi.RevokeConsent();

			// Stop GA Services.
			GameAnalytics.EndSession();
		}
	}

	/// <summary>
	/// With consent, the SDK is initialized once per ad unit. Without it, a single configuration
	/// keyed to the banner unit passes the AdMob mediation setting npa=1 to request
	/// non-personalized ads. Cross promotion starts in both cases.
	/// </summary>
	private void InitMopub(bool consentStatus)
	{
		if (consentStatus)
		{
            MoPubAndroid.InitializeSdk(bannerAdUnit);
            MoPubAndroid.InitializeSdk(interstitialAdUnit);
            MoPubAndroid.InitializeSdk(rewardedVideoAdUnit);
		}
		else
		{
			MoPubBase.SdkConfiguration sdkConfiguration = new MoPubBase.SdkConfiguration();
			sdkConfiguration.AdUnitId = bannerAdUnit;
			sdkConfiguration.MediationSettings = new[] {
				new MoPubBase.MediationSetting.AdMob() {
					{ "npa", "1" }
				}
			};
			
			MoPubAndroid.InitializeSdk(sdkConfiguration);
		}

		// Initialize Cross Promotion
		CrossPromoView.Init();
    }

	/// <summary>
	/// Loads the plugins for all three units, then defers the first requests by one second. Invoke
	/// finds methods by string name, so renaming LoadBanner, LoadInterstitials or LoadRewardedVideo
	/// breaks these calls without a compile error.
	/// </summary>
	private void OnSdkInitializedEvent(string adUnitId)
	{	
		MoPubAndroid.LoadBannerPluginsForAdUnits(new[] { bannerAdUnit });
		MoPubAndroid.LoadInterstitialPluginsForAdUnits(new[] { interstitialAdUnit });
		MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new[] { rewardedVideoAdUnit });

		if (!isPremiumUser)
		{
			Invoke("LoadBanner", 1f);
		}
		Invoke("LoadInterstitials", 1f);
		Invoke("LoadRewardedVideo", 1f);
	}
	/// <summary>
	/// Checked again here because a banner retry scheduled with Invoke can fire after a purchase.
	/// </summary>
	public void LoadBanner()
	{
		if (!isPremiumUser)
		{
			MoPubAndroid.CreateBanner(bannerAdUnit, MoPubBase.AdPosition.BottomCenter);
		}
	}

	public void ShowBanner()
	{
		MoPubAndroid.ShowBanner(bannerAdUnit, true);
	}

	/// <summary>
	/// The banner is destroyed rather than hidden, so only a new LoadBanner call brings it back.
	/// </summary>
	public void RemoveBannerAd()
	{
		MoPubAndroid.DestroyBanner(bannerAdUnit);
	}

	/// <summary>
	/// Invoked by name after initialization and one second after each failure, expiry or dismissal.
	/// </summary>
	private void LoadInterstitials()
	{
		// Request first interstitial
		MoPubAndroid.RequestInterstitialAd(interstitialAdUnit, String.Empty, String.Empty);
	}


	/// <summary>
	/// Does nothing when no ad is loaded or the user is premium, and the caller gets no signal that
	/// nothing was shown.
	/// </summary>
	public void ShowInterstitial()
	{
		if (interstitialAvailable && !isPremiumUser)
		{
			MoPubAndroid.ShowInterstitialAd(interstitialAdUnit);
		}
	}

	public void LoadRewardedVideo()
	{
		// Request rewarded video
		MoPubAndroid.RequestRewardedVideo(rewardedVideoAdUnit);
	}
	/// <summary>
	/// Only availability is checked here, so premium users can still watch rewarded videos.
	/// </summary>
	public void ShowRewardedVideo()
	{
		if (RewardedVideoAvailable)
		{
			MoPubAndroid.ShowRewardedVideo(rewardedVideoAdUnit);
		}
	}

	void OnFirebaseRemoteConfigServiceReadyEvent()
	{
		// The long from remote config is cast down to int.
		IntrestitialDelay = (int)FirebaseController.remoteConfig.GetLong("int_ad_delay", IntrestitialDelay);
	}

	#region Banner
	private void OnConsentStatusChangedEvent(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
	{
	}

	private void OnConsentDialogLoadedEvent() { }

	private void OnConsentDialogFailedEvent(string err) { }

	private void OnConsentDialogShownEvent() { }


	/// <summary>
	/// A banner load sets BannerLoaded and shows the banner for non-premium users.
	/// </summary>
	private void OnAdLoadedEvent(string adUnitId, float height)
	{
		BannerLoaded = true;
		if (!isPremiumUser)
		{
			ShowBanner();
		}
	}

	private void OnAdFailedEvent(string adUnitId, string error)
	{
		//Try again
		if (!isPremiumUser)
		{
			// Retries three seconds after each failure, with no limit on attempts.
			Invoke("LoadBanner", 3f);
		}
	}

	#endregion

	#region Interstitial

	private void OnInterstitialLoadedEvent(string adUnitId)
	{
		interstitialAvailable = true;
	}

	/// <summary>
	/// Failure, expiry and dismissal all clear the flag and request a new interstitial after one
	/// second. Showing an ad only clears the flag and leaves the reload to dismissal.
	/// </summary>
	private void OnInterstitialFailedEvent(string adUnitId, string error)
	{
		interstitialAvailable = false;
		//Try again
		Invoke("LoadInterstitials", 1f);
	}

	private void OnInterstitialShownEvent(string adUnitId)
	{
		interstitialAvailable = false;
	}

	/// <summary>
	/// Called when the interstitial expires and can no longer be shown.
	/// </summary>
	private void OnInterstitialExpiredEvent(string adUnitId)
	{
		interstitialAvailable = false;
		Invoke("LoadInterstitials", 1f);
	}

	private void OnInterstitialDismissedEvent(string adUnitId)
	{
		// Sets GameManager's AdTimer back to zero whenever an interstitial is dismissed.
		GameManager.Instance.AdTimer = 0;

		interstitialAvailable = false;
		//Try again
		Invoke("LoadInterstitials", 1f);
	}

	#endregion

	#region RewardedVideo
	private void OnRewardedVideoLoadedEvent(string adUnitId)
	{
		RewardedVideoAvailable = true;
	}

	private void OnRewardedVideoFailedEvent(string adUnitId, string error)
	{
		RewardedVideoAvailable = false;
		Invoke("LoadRewardedVideo", 1f);
	}

	/// <summary>
	/// Show, expiry and close reload immediately. Load and play failures wait one second before
	/// retrying.
	/// </summary>
	private void OnRewardedVideoShownEvent(string adUnitId)
	{
		RewardedVideoAvailable = false;
		LoadRewardedVideo();
	}

	private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
	{
		RewardedVideoAvailable = false;
		Invoke("LoadRewardedVideo", 1f);
	}

	private void OnRewardedVideoExpiredEvent(string adUnitId)
	{
		RewardedVideoAvailable = false;
		LoadRewardedVideo();
	}
	/// <summary>
	/// Ignores the label and amount from the SDK. For example, with RewardType set to SpinAgain,
	/// the fortune wheel gets another spin and the ad timer is reset.
	/// </summary>
	private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
	{
		//Reseting Add Timer
		GameManager.Instance.AdTimer = 0;
		switch (RewardType)
		{
		case "SkipLevel":
			GamePlayPanelControl.Instance.SkipTheLevel();
			break;
		case "CollectStar":
			LevelCompletePanelControl.Instance.RewardRestStars();
			break;
		case "RewardedVideoButton":
			RewardedVideoControl.Instance.ChooseAndShowOption();
			break;
		case "SpinAgain":
			FortuneWheelPanelControl.Instance.GiveAnotherSpin();
			break;
		case "ScratchAgain":
			ScratchCardPanelControl.Instance.GiveAnotherScratch();
			break;
		case "100Coins":
			ShopPanelControl.Instance.Give100Coins();
			break;
		default:
			break;
		}
	}
	private void OnRewardedVideoClosedEvent(string adUnitId)
	{
		RewardedVideoAvailable = false;
		LoadRewardedVideo();
	}
	#endregion

	/// <summary>
	/// Sets the premium flag and persists NoAdsPurchased, which Awake reads back, plus
	/// SubsPaidOnePeriod. It destroys the banner only if one has loaded, and hides the NoAds button
	/// on each panel whose Instance exists.
	/// </summary>
	public void PurchaseNoAds()
	{
		isPremiumUser = true;
		PlayerPrefs.SetInt("SubsPaidOnePeriod", 1);
		PlayerPrefs.SetInt("NoAdsPurchased", 1);
		if (Singleton<AdController>.Instance != null && BannerLoaded)
		{
			Singleton<AdController>.Instance.RemoveBannerAd();
		}
		if (HomePanelControl.Instance)
		{
			HomePanelControl.Instance.NoAdsButton.gameObject.SetActive(false);
		}
		if (LevelCompletePanelControl.Instance)
		{
			LevelCompletePanelControl.Instance.NoAdsButton.gameObject.SetActive(false);
		}
		if (SettingsPanelControl.Instance)
		{
			SettingsPanelControl.Instance.NoAdsButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same steps as PurchaseNoAds, except that SubsPaidOnePeriod is not written.
	/// </summary>
	public void PurchaseNoAdsVIP()
	{
		isPremiumUser = true;
		PlayerPrefs.SetInt("NoAdsPurchased", 1);
		if (Singleton<AdController>.Instance != null && BannerLoaded)
		{
			Singleton<AdController>.Instance.RemoveBannerAd();
		}
		if (HomePanelControl.Instance)
		{
			HomePanelControl.Instance.NoAdsButton.gameObject.SetActive(false);
		}
		if (LevelCompletePanelControl.Instance)
		{
			LevelCompletePanelControl.Instance.NoAdsButton.gameObject.SetActive(false);
		}
		if (SettingsPanelControl.Instance)
		{
			SettingsPanelControl.Instance.NoAdsButton.gameObject.SetActive(false);
		}
	}
}
