/*
 * Runs the ad-consent flow: once the MoPub SDK reports initialization, it polls for whether GDPR
 * applies, then either shows consent windows or grants consent outright. Consent state lives in
 * PlayerPrefs keys. OnGDPRStatusChange is the common exit, which sets or deletes the verified keys
 * and raises the static OnGDPRVerified event. Most button handlers hide currentActiveWindow,
 * activate the next window and record it. Start raises the event with true at once when an earlier
 * run stored isGDPRVerified.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GDPRConsentManager : Singleton<GDPRConsentManager> {
    public static GDPRConsentManager Instance;
    // To CONSENT Windows
    public GameObject consentWindow;
    public GameObject consentManageDataWindow;
    public GameObject consentSettingWindow;
    public GameObject consentAlertWindow;
    public GameObject fixConsentAlertWindow;

    public Button consentSettingBackButton;
    public Button consentSettingCloseButton;

    private bool hasConsentTaken ;
    private bool isGDPRApplicable;

    private bool isPersonalizedContentallowed;

    private GameObject currentActiveWindow;

    /// <summary>
    /// Raised with true when consent is settled, and with false when toggleanalytics or toggleads
    /// holds a nonzero value; it is static, so subscribers need no reference to the instance.
    /// </summary>
    public static event Action<bool> OnGDPRVerified;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        } 
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey("isGDPRVerified")) {
            OnGDPRVerified?.Invoke(true); 
        }
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled or destroyed manager receives no SDK
        // callbacks.
        MoPubManager.OnSdkInitalizedEvent += OnSdkInitializedEvent;
    }

    private void OnDisable()
    {
        MoPubManager.OnSdkInitalizedEvent -= OnSdkInitializedEvent;
    }

    private void OnSdkInitializedEvent(string adUnitId)
    {
        // Invoke looks the method up by name, so the string must match VerifyGDPRConsent exactly.
        Invoke("VerifyGDPRConsent", 1);
        
    }

    private void VerifyGDPRConsent() {

        // IsGdprApplicable stays null until the SDK knows the answer; this retries once a second,
        // with no limit on attempts.
        if (!MoPubAndroid.IsGdprApplicable.HasValue)
        {
            Invoke("VerifyGDPRConsent", 1);
            return;
        }

        if (MoPubAndroid.IsGdprApplicable.HasValue)
        {
            isGDPRApplicable = MoPubAndroid.IsGdprApplicable.Value;
        }

        // Debug builds always take the applicable path, so the consent windows appear during
        // testing.
        if (Debug.isDebugBuild) {
             isGDPRApplicable = true;
        }

        PlayerPrefs.SetInt("isGDPRApplicable", isGDPRApplicable ? 1 : 0);
        // Open GDPR Window for the new user installs the app
        if (!PlayerPrefs.HasKey("isGDPRVerified"))
        {
            // open GDPR conset template based on the values
            CheckForGDPR();
        
        }
    }


    public void CheckForGDPR()
    {
        // When GDPR does not apply, consent and personalization are granted and stored without
        // showing any window.
        if (!isGDPRApplicable)
        {
            hasConsentTaken = true;
            isPersonalizedContentallowed = true;
            PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);
            PlayerPrefs.SetInt("hasConsentTaken", 1);
            OnGDPRStatusChange(true);
        }
        else
        {
            hasConsentTaken = PlayerPrefs.GetInt("hasConsentTaken", 0) == 0 ? false : true;

            if (!hasConsentTaken)
            {
                OpenConsentWindow();
            }
            else
            {
                // Each flag is true when its key is 0 or absent, so the alert below shows if
                // either key holds a nonzero value.
                bool disableAnalytics = PlayerPrefs.GetInt("toggleanalytics", 0) == 0 ? true : false;
                bool disableAds = PlayerPrefs.GetInt("toggleads", 0) == 0 ? true : false;

                // if user declined either one
                if (!disableAnalytics || !disableAds) {
                    fixConsentAlertWindow.SetActive(true);
                    currentActiveWindow = fixConsentAlertWindow;
                    OnGDPRStatusChange(false);
                }
            }
        }
    }

    public void DisablefixConsentAlertWindow()
    {
        fixConsentAlertWindow.SetActive(false);
    }

    /// <summary>
    /// Repeats the check from CheckForGDPR: it shows the fix alert and reports false only if
    /// toggleanalytics or toggleads is nonzero.
    /// </summary>
    public void EnablefixConsentAlertWindow()
    {
        bool disableAnalytics = PlayerPrefs.GetInt("toggleanalytics", 0) == 0 ? true : false;
        bool disableAds = PlayerPrefs.GetInt("toggleads", 0) == 0 ? true : false;

        // if user declined either one
        if (!disableAnalytics || !disableAds)
        {
            fixConsentAlertWindow.SetActive(true);
            currentActiveWindow = fixConsentAlertWindow;
            OnGDPRStatusChange(false);
        }
    }

    public void OpenConsentWindow()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        consentWindow.SetActive(true);
        currentActiveWindow = consentWindow;
    }

    public void OnGiveConsentButtonPressed()
    {

        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        PlayerPrefs.SetInt("hasConsentTaken", 1);
        OnGDPRStatusChange(true);
    }

    public void OnManageDataSettingsButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        consentManageDataWindow.SetActive(true);
        currentActiveWindow = consentManageDataWindow;
    }
    
    public void OpenConsentSettingsButtonPressed(bool openFromInfo)
    {

        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        consentSettingWindow.SetActive(true);
        currentActiveWindow = consentSettingWindow;

        // true shows only Close and false shows only Back; OnConsentSettingCloseButtonPressed sets
        // them back to Back shown.
        consentSettingCloseButton.gameObject.SetActive(openFromInfo);
        consentSettingBackButton.gameObject.SetActive(!openFromInfo);
    }

    public void OnConsentSettingAcceptButtonPressed()
    {
        bool disableAnalytics = PlayerPrefs.GetInt("toggleanalytics", 0) == 0 ? true : false;
        bool disableAds = PlayerPrefs.GetInt("toggleads", 0) == 0 ? true : false;

        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }

        // hasConsentTaken is stored in both branches, so on the next check a declined user gets
        // the fix alert instead of the first consent window.
        if (!disableAnalytics || !disableAds) {
            consentAlertWindow.SetActive(true);
            currentActiveWindow = consentAlertWindow;
            OnGDPRStatusChange(false);
        }
        else
        {
            OnGDPRStatusChange(true);
        }
        PlayerPrefs.SetInt("hasConsentTaken", 1);
    }

    /// <summary>
    /// Opens the settings window and leaves the Close and Back buttons as they were.
    /// </summary>
    public void FixConsentStatusButtonPressed(bool openFromInfo = false)
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        consentSettingWindow.SetActive(true);
        currentActiveWindow = consentSettingWindow;
    }


    public void OnConsentFixSettingsDeclined()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        fixConsentAlertWindow.SetActive(true);
        currentActiveWindow = fixConsentAlertWindow;
    }


    public void OnConsentSettingsBackButtonPressed()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
        }
        consentManageDataWindow.SetActive(true);
        currentActiveWindow = consentManageDataWindow;
    }

    /// <summary>
    /// Hides the current window without opening another one.
    /// </summary>
    public void OnConsentSettingCloseButtonPressed() 
    {
        consentSettingCloseButton.gameObject.SetActive(false);
        consentSettingBackButton.gameObject.SetActive(true);

        if (currentActiveWindow != null) 
        {
            currentActiveWindow.SetActive(false);
        }
    }

    /// <summary>
    /// false deletes isPersonalizedContentallowed and isGDPRVerified rather than writing 0, so the
    /// HasKey checks in Start and VerifyGDPRConsent then treat the user as unverified.
    /// </summary>
    public void OnGDPRStatusChange(bool status)
    {
        // only set keys if true
        if (!status)
        {
            PlayerPrefs.DeleteKey("isPersonalizedContentallowed");
            PlayerPrefs.DeleteKey("isGDPRVerified");
        }
        else
        {
            PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);
            PlayerPrefs.SetInt("isGDPRVerified", 1);
        }

        OnGDPRVerified?.Invoke(status);
    }

    /// <summary>
    /// Clearing both keys makes CheckForGDPR show the first consent window again where GDPR
    /// applies; AdController.Instance must exist for the banner removal.
    /// </summary>
    public void ResetConsent() {

        PlayerPrefs.DeleteKey("isGDPRVerified");
        PlayerPrefs.DeleteKey("hasConsentTaken");

        AdController.Instance.RemoveBannerAd();

        CheckForGDPR();
    }
}
