using UnityEngine;

public class TenjinController : Singleton<TenjinController>
{
    //input your keys in the variables also Enter IAP Product id (subscriptions)in Ios if you have any
    // It is important To keep same settings in Tenjin dashboard for IOS and android. we use IAP product ids for google and IOS both

    public string APIKEY_IOS;
    public string APIKEY_GOOGLE;

    public static BaseTenjin instance = null;

    bool isSDKInitialized;

    /// <summary>
    /// Subscribed while enabled only, so a disabled controller ignores consent events.
    /// </summary>
    private void OnEnable()
    {
        GDPRConsentManager.OnGDPRVerified += OnGDPRVerifiedEvent;
    }

    private void OnDisable()
    {
        GDPRConsentManager.OnGDPRVerified -= OnGDPRVerifiedEvent;
    }

    private void OnGDPRVerifiedEvent(bool status)
    {
        InitSDK(status);
    }

    /// <summary>
    /// The SDK starts only after the GDPR event; consent chooses OptIn or OptOut before Connect.
    /// </summary>
    void InitSDK(bool consentStatus)
    {
        instance = Tenjin.getInstance(APIKEY_GOOGLE);

        if(consentStatus)
        instance.OptIn();
        else
        instance.OptOut();

        instance.Connect();
        isSDKInitialized = true;
    }

    /// <summary>
    /// Connects again on every resume once the SDK has started; pausing does nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    { // if pause event is true, or consent has not started the SDK yet, return

        if (pauseStatus || !isSDKInitialized)
        {
            return;
        }

        // calls connect when application resumes
        BaseTenjin instance = Tenjin.getInstance(APIKEY_GOOGLE);
        instance.Connect();
    }


}
