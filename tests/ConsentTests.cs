/*
 * Xunit tests for the GDPR consent flow in the consent demo scene. The Consent helper starts the
 * scene, tells the fake MoPub SDK whether GDPR applies, can store an earlier run's answers, and
 * runs 1.2 seconds. Tests then click buttons by name and check the open windows through screen
 * text, stored prefs, and logged calls to Tenjin, GameAnalytics, MoPub and the partner API.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEngine;

public class ConsentTests
{
    /// <summary>
    /// Every logged Tenjin call starts with this prefix, so assertions append only the call name.
    /// </summary>
    const string Tenjin = "Tenjin(TENJIN_GOOGLE_API_KEY) ";

    /// <summary>
    /// declined names a toggle pref, which is stored as 1 together with hasConsentTaken, as if an
    /// earlier run had switched that toggle off. Both are written before the 1.2 seconds run, so
    /// the manager finds them when it starts.
    /// </summary>
    static GDPRConsentManager Consent(bool applies, string declined = null)
    {
        StartDemo("consent");
        MoPubAndroid.GdprApplies = applies;
        if (declined != null)
        {
            PlayerPrefs.SetInt("hasConsentTaken", 1);
            PlayerPrefs.SetInt(declined, 1);
        }
        EngineHost.RunSeconds(1.2f);
        return GDPRConsentManager.Instance;
    }

    static string Screen() => EngineHost.ScreenText();

    [Fact]
    public void ConsentFlowInTheDemoScene()
    {
        Consent(true);
        Assert.Contains("ConsentWindow", Screen());
        Assert.True(EngineHost.Click("ManageDataButton") && EngineHost.Click("ConsentSettingsButton"));
        Assert.Contains("[ConsentBackButton]", Screen());
        Assert.DoesNotContain("[ConsentCloseButton]", Screen());
        Assert.True(EngineHost.Click("AdsToggle") && EngineHost.Click("ConsentAcceptButton"));
        Assert.Contains("ConsentAlertWindow", Screen());
        // Accepting with the ads toggle off opts out of Tenjin, revokes partner consent and stores
        // hasConsentTaken. It opens the alert instead of finishing verification.
        Assert.True(Logged(Tenjin + "OptOut") && Logged("PartnerApi.RevokeConsent"));
        Assert.Equal(1, PlayerPrefs.GetInt("hasConsentTaken"));
        foreach (var b in new[] { "AlertFixButton", "AdsToggle", "ConsentAcceptButton" })
            Assert.True(EngineHost.Click(b), b);
        Assert.DoesNotContain("Window", Screen());
        // Fixing through the alert and switching the toggle back on completes verification and
        // starts analytics.
        Assert.Equal(1, PlayerPrefs.GetInt("isGDPRVerified"));
        Assert.True(Logged(Tenjin + "OptIn") && Logged("GameAnalytics.Initialize"));
        Assert.True(EngineHost.Click("ManageConsentButton"));
        Assert.Contains("[ConsentCloseButton]", Screen());
        Assert.True(EngineHost.Click("ConsentCloseButton"));
        Assert.DoesNotContain("Window", Screen());
        Assert.True(EngineHost.Click("ResetConsentButton"));
        Assert.Contains("ConsentWindow", Screen());
        // Resetting consent also destroys the banner and removes both consent prefs, so the window
        // opens again.
        Assert.True(Logged("DestroyBanner YOUR_BANNER_AD_UNIT_ID"));
        Assert.False(PlayerPrefs.HasKey("isGDPRVerified") || PlayerPrefs.HasKey("hasConsentTaken"));
    }

    [Fact]
    public void NotApplicableStoresFullConsentAndTellsEveryService()
    {
        var g = Consent(false);
        foreach (var key in new[] { "isPersonalizedContentallowed", "hasConsentTaken", "isGDPRVerified" })
            Assert.Equal(1, PlayerPrefs.GetInt(key));
        // The default of 5 tells a missing key apart from a stored 0.
        Assert.Equal(0, PlayerPrefs.GetInt("isGDPRApplicable", 5));
        Assert.False(g.consentWindow.activeSelf);
        Assert.Equal(MoPubBase.Consent.Status.Consented, MoPubAndroid.CurrentConsentStatus);
        Assert.True(Logged("GameAnalytics.Initialize") && Logged(Tenjin + "OptIn") && Logged(Tenjin + "Connect"));
    }

    [Fact]
    public void ApplicableShowsTheConsentWindowUntilConsentIsGiven()
    {
        var g = Consent(true);
        Assert.True(g.consentWindow.activeSelf);
        // A pause and resume must not count as consent or reach Tenjin.
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        Assert.False(PlayerPrefs.HasKey("isGDPRVerified") || Logged(Tenjin));
        Assert.True(EngineHost.Click("GiveConsentButton"));
        Assert.False(g.consentWindow.activeSelf);
        Assert.True(PlayerPrefs.GetInt("hasConsentTaken") == 1 && PlayerPrefs.GetInt("isGDPRVerified") == 1);
        Assert.True(Logged(Tenjin + "OptIn"));
        StartDemo("consent");
        // In a debug build the window is expected to show again, even though consent was stored in
        // the run before.
        EngineHost.IsDebugBuild = true;
        EngineHost.RunSeconds(1.2f);
        Assert.True(GDPRConsentManager.Instance.consentWindow.activeSelf);
    }

    [Fact]
    public void DeclinedToggleReportsFalseAndAcceptOpensTheAlert()
    {
        var g = Consent(true);
        Assert.True(EngineHost.Click("GiveConsentButton") && EngineHost.Click("ManageConsentButton"));
        // When opened from ManageConsentButton after consent was given, the settings window has no
        // back button.
        Assert.False(g.consentSettingBackButton.gameObject.activeSelf);
        Assert.True(EngineHost.Click("AdsToggle"));
        // A toggle pref of 1 means off, which matches the off sprite on the toggle.
        Assert.Equal(1, PlayerPrefs.GetInt("toggleads"));
        var toggle = GameObject.Find("AdsToggle").GetComponent<ToggleButton>();
        Assert.Equal(toggle.imgToggleOff, toggle.GetComponent<Image>().sprite);
        Assert.False(PlayerPrefs.HasKey("isGDPRVerified") || PlayerPrefs.HasKey("isPersonalizedContentallowed"));
        Assert.Equal(MoPubBase.Consent.Status.Denied, MoPubAndroid.CurrentConsentStatus);
        Assert.True(Logged("GameAnalytics.EndSession") && Logged(Tenjin + "OptOut"));
        Assert.True(EngineHost.Click("ConsentAcceptButton"));
        Assert.True(g.consentAlertWindow.activeSelf);
        Assert.False(g.consentSettingWindow.activeSelf || PlayerPrefs.HasKey("isGDPRVerified"));
    }

    [Fact]
    public void ADeclinedToggleFromAnEarlierRunOpensTheFixAlert()
    {
        var g = Consent(true, "toggleanalytics");
        Assert.True(g.fixConsentAlertWindow.activeSelf);
        Assert.False(g.consentWindow.activeSelf);
        Assert.True(Logged(Tenjin + "OptOut"));
    }
}
