/*
 * Xunit tests that run the ad flow on the simulated engine and check it mostly through the log.
 * Each test builds a scene with StartGame or StartDemo, or with the Ads helper after Reset, and
 * advances time with EngineHost.RunSeconds, RunFrames or Frame. It then asserts on AdController
 * state, PlayerPrefs, screen text, and Logged or Count matches against logged lines. The static
 * switches FailRequests and ExpireLoadedAds on MoPubAndroid change the fake SDK mid-test, so where
 * they sit among the time steps decides the expected counts.
 */
using UnityEngine;
using Xunit;
using static TestEngine;

public class AdsTests
{
    /// <summary>
    /// Builds a bare scene with only a GameManager and an AdController, so the ads run without the
    /// game's UI; the controller is captured inside the Scene callback. Callers run Reset and set
    /// any PlayerPrefs first, because the tests expect consent and purchase prefs to be read when
    /// the controller starts.
    /// </summary>
    static AdController Ads()
    {
        AdController ads = null;
        Scene(() =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            ads = new GameObject("AdController").AddComponent<AdController>();
        });
        return ads;
    }

    [Fact]
    public void AdsLoadShowAndReload()
    {
        StartGame();
        // 1.2 seconds is expected to be enough for the banner, the interstitial and the rewarded
        // video to finish loading.
        EngineHost.RunSeconds(1.2f);
        var ads = AdController.Instance;
        Assert.True(ads.BannerLoaded && ads.interstitialAvailable && ads.RewardedVideoAvailable);
        Assert.True(Logged("ShowBanner YOUR_BANNER_AD_UNIT_ID True"));
        ads.ShowInterstitial();
        // Three frames let the interstitial show and be dismissed, after which the ad timer is
        // expected to have restarted near zero and the interstitial to be used up.
        EngineHost.RunFrames(3);
        Assert.True(Logged("OnInterstitialDismissedEvent") && GameManager.Instance.AdTimer < 0.1f);
        Assert.False(ads.interstitialAvailable);
        ads.ShowRewardedVideo();
        // About a second after the rewarded video closes, both full-screen ads are expected to be
        // loaded again.
        EngineHost.RunSeconds(1.1f);
        Assert.True(Logged("OnRewardedVideoClosedEvent") && ads.interstitialAvailable && ads.RewardedVideoAvailable);
    }

    [Fact]
    public void InitTakesEveryUnitOnlyWithConsent()
    {
        Reset();
        Ads();
        EngineHost.Frame();
        // With no isPersonalizedContentallowed pref, the banner unit is initialized with the npa=1
        // flag for AdMob and the interstitial unit is not initialized.
        Assert.True(Logged("InitializeSdk YOUR_BANNER_AD_UNIT_ID AdMob{npa=1}") && Logged("CrossPromo Init"));
        Assert.False(Logged("InitializeSdk YOUR_INTERSTITIAL_AD_UNIT_ID"));
        Reset();
        // Once personalized content is allowed, the interstitial and rewarded units are
        // initialized as well and npa=1 is logged nowhere.
        PlayerPrefs.SetInt("isPersonalizedContentallowed", 1);
        Ads();
        EngineHost.Frame();
        Assert.True(Logged("InitializeSdk YOUR_INTERSTITIAL_AD_UNIT_ID") && Logged("InitializeSdk YOUR_REWARDED_VIDEO_AD_UNIT_ID"));
        Assert.False(Logged("npa=1"));
    }

    [Fact]
    public void FailuresAndExpiriesReloadAndPremiumGetsNoBanner()
    {
        Reset();
        var ads = Ads();
        // While every request fails for 5 seconds, the banner is expected to be created exactly
        // twice, and the other two ad kinds are expected to be requested at least four times each.
        MoPubAndroid.FailRequests = true;
        EngineHost.RunSeconds(5);
        Assert.Equal(2, Count("CreateBanner"));
        Assert.True(Count("RequestInterstitialAd") >= 4 && Count("RequestRewardedVideo") >= 4);
        MoPubAndroid.FailRequests = false;
        EngineHost.RunSeconds(3.1f);
        Assert.True(ads.BannerLoaded && ads.interstitialAvailable && ads.RewardedVideoAvailable);
        // Expiry makes both full-screen ads unavailable within one frame; about a second later
        // both are loaded again.
        MoPubAndroid.ExpireLoadedAds();
        EngineHost.Frame();
        Assert.False(ads.interstitialAvailable || ads.RewardedVideoAvailable);
        EngineHost.RunSeconds(1.1f);
        Assert.True(ads.interstitialAvailable && ads.RewardedVideoAvailable);

        Reset();
        // NoAdsPurchased is set before the controller starts, so LoadBanner and ShowInterstitial
        // log nothing, yet both full-screen ads still load.
        PlayerPrefs.SetInt("NoAdsPurchased", 1);
        ads = Ads();
        EngineHost.RunSeconds(2);
        ads.LoadBanner();
        ads.ShowInterstitial();
        EngineHost.RunFrames(3);
        Assert.True(ads.interstitialAvailable && ads.RewardedVideoAvailable);
        Assert.False(Logged("CreateBanner") || Logged("ShowInterstitialAd"));
    }

    [Fact]
    public void EachRewardTypeReachesItsPanel()
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        var ads = AdController.Instance;
        // Plays one rewarded video with the given RewardType and waits two seconds for the
        // matching panel to react; the helper fails first if no video is loaded.
        void Reward(string type)
        {
            Assert.True(ads.RewardedVideoAvailable);
            ads.RewardType = type;
            ads.ShowRewardedVideo();
            EngineHost.RunSeconds(2);
        }
        var screen = EngineHost.ScreenText();
        // An unknown type changes nothing on screen, but the ad timer is still expected to
        // restart: it stays under 2.5 after the two-second wait.
        Reward("Unknown");
        Assert.Equal(screen, EngineHost.ScreenText());
        Assert.True(GameManager.Instance.AdTimer < 2.5f);
        EngineHost.Click("PlayButton");
        EngineHost.RunSeconds(1);
        Reward("SkipLevel");
        var complete = LevelCompletePanelControl.Instance;
        Assert.True(complete.SkipPanel.activeInHierarchy);
        complete.OpenExtraStarPanel();
        Reward("CollectStar");
        Assert.False(complete.ExtraStarPanel.activeSelf);
        Assert.True(complete.StarPanel.GetComponent<StarPanelActivity>().stars[2].gameObject.activeSelf);
        Assert.True(complete.RewardVideoButton.gameObject.activeSelf);
        Reward("RewardedVideoButton");
        Assert.False(complete.RewardVideoButton.gameObject.activeSelf);
        var wheel = FortuneWheelPanelControl.Instance;
        Assert.True(wheel.gameObject.activeInHierarchy);
        // The buttons are set to the opposite of the expected result, so the assertion only passes
        // if the SpinAgain reward scales the spin button back up and hides the spin-again button.
        wheel.SpinButton.transform.localScale = Vector3.zero;
        wheel.SpinAgainButton.transform.localScale = Vector3.one;
        Reward("SpinAgain");
        Assert.True(wheel.SpinButton.transform.localScale.x > 0.8f && wheel.SpinAgainButton.transform.localScale.x == 0);
        complete.RewardVideoButton.GetComponent<RewardedVideoControl>().ScratchCardPanel.SetActive(true);
        ScratchCardPanelControl.Instance.ScratchAgainButton.gameObject.SetActive(true);
        Reward("ScratchAgain");
        Assert.False(ScratchCardPanelControl.Instance.ScratchAgainButton.gameObject.activeSelf);
        int coins = PlayerPrefs.GetInt("Coin");
        complete.shopPanel.SetActive(true);
        Reward("100Coins");
        Assert.Equal(coins + 100, PlayerPrefs.GetInt("Coin"));
        // Seven Reward calls ran, counting the unknown type, and each is expected to log exactly
        // one reward event.
        Assert.Equal(7, Count("OnRewardedVideoReceivedRewardEvent"));
        Assert.False(Logged("[error]"));
    }

    [Fact]
    public void NoAdsPurchaseHidesTheButtonsAndTheBanner()
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        var ads = AdController.Instance;
        HomePanelControl.Instance.NoAdsButton.gameObject.SetActive(true);
        Assert.True(EngineHost.Click("NoAdsButton"));
        EngineHost.RunSeconds(1);
        // Clicking the button alone is not a purchase; only PurchaseNoAds makes the player
        // premium, destroys the banner, and stores both purchase prefs.
        Assert.False(ads.isPremiumUser || PlayerPrefs.HasKey("NoAdsPurchased"));
        ads.PurchaseNoAds();
        Assert.True(Logged("DestroyBanner YOUR_BANNER_AD_UNIT_ID") && ads.isPremiumUser);
        Assert.DoesNotContain("[NoAdsButton]", EngineHost.ScreenText());
        Assert.True(PlayerPrefs.GetInt("NoAdsPurchased") == 1 && PlayerPrefs.GetInt("SubsPaidOnePeriod") == 1);
    }

    static string Screen() => EngineHost.ScreenText();

    [Fact]
    public void AdDemoShowsStatuses()
    {
        StartDemo("mopub");
        EngineHost.RunSeconds(1.1f);
        Assert.Contains("Interstitial Loaded.", Screen());
        Assert.Contains("Rewarded Loaded.", Screen());
        EngineHost.Click("ShowBannerButton");
        EngineHost.Click("ShowInterstitialButton");
        EngineHost.Click("ShowRewardedVideoButton");
        // Two frames are enough for each of the three clicked ads to report its status on screen.
        EngineHost.RunFrames(2);
        Assert.Contains("Banner Loaded.", Screen());
        Assert.True(Logged("ShowBanner YOUR_BANNER_AD_UNIT_ID True"));
        Assert.Contains("Interstitial Dismissed.", Screen());
        Assert.Contains("Rewarded Closed.", Screen());
    }

    [Fact]
    public void AdDemoRetriesStopAfterFiveFailuresInARow()
    {
        StartDemo("mopub");
        MoPubAndroid.FailRequests = true;
        EngineHost.RunSeconds(10);
        // Six reads as a first request plus five retries, after which requests stop. The clicks
        // later add one successful request, and the failing clicks start another six: 6 + 1 + 6 =
        // 13.
        Assert.Equal(6, Count("RequestInterstitialAd"));
        Assert.Equal(6, Count("RequestRewardedVideo"));
        Assert.Contains("Interstitial Failed Loading. Retrying.", Screen());
        MoPubAndroid.FailRequests = false;
        EngineHost.Click("ShowInterstitialButton");
        EngineHost.Click("ShowRewardedVideoButton");
        EngineHost.Frame();
        Assert.Contains("Rewarded Loaded.", Screen());
        MoPubAndroid.FailRequests = true;
        EngineHost.Click("ShowInterstitialButton");
        EngineHost.Click("ShowRewardedVideoButton");
        EngineHost.RunSeconds(10);
        Assert.Equal(13, Count("RequestInterstitialAd"));
        Assert.Equal(13, Count("RequestRewardedVideo"));
    }

    [Fact]
    public void CrossPromoShowsAndHides()
    {
        StartDemo("consent");
        foreach (var b in new[] { "ShowCrossPromoButton", "CrossPromoInterstitialButton" })
            EngineHost.Click(b);
        // Showing and hiding are checked through two flags on the CrossPromoView singleton, not
        // through the log.
        Assert.True(CrossPromoView.Instance().MRecShown && CrossPromoView.Instance().InterstitialShowing);
        foreach (var b in new[] { "HideCrossPromoButton", "CancelCrossPromoInterstitialButton" })
            EngineHost.Click(b);
        Assert.False(CrossPromoView.Instance().MRecShown || CrossPromoView.Instance().InterstitialShowing);
    }

    /// <summary>
    /// Sets the screen size before the scene is built, because the MRec layout is expected to
    /// depend on it, and then calls Init directly.
    /// </summary>
    static CrossPromoController Promo(int width, int height)
    {
        CrossPromoController promo = null;
        EngineHost.SetScreen(width, height);
        Scene(() => promo = new GameObject("CrossPromo").AddComponent<CrossPromoController>());
        promo.Init();
        return promo;
    }

    [Fact]
    public void CrossPromoMRecSizeByScreen()
    {
        Reset();
        Promo(1080, 1920).ShowMRec();
        // 1080x1920 (ratio 1.78) and 1536x2048 (ratio 1.33) are expected to differ only in the
        // fourth and fifth logged numbers.
        Assert.True(Logged("ShowMRec 15 72 30 36 -6"));
        Reset();
        Promo(1536, 2048).ShowMRec();
        Assert.True(Logged("ShowMRec 15 72 25 30 -6"));
    }
}
