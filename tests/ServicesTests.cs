/*
 * Checks remote config, analytics, subscription reporting, two demo scenes and the liquid camera,
 * mostly through the engine's log and through PlayerPrefs and controller fields afterwards.
 * StartGame and Reset take an optional remote-config JSON string. Sub adds products to the IAP
 * catalog, Receipt builds a Google Play style receipt dated relative to now, and Reporting starts
 * the subscription reporter with an API key and runs game time. Catalog and log state come from
 * Reset, so each case resets before adding products.
 */
using System;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestEngine;

public class ServicesTests
{
    [Fact]
    public void RemoteConfigSetsTheInterstitialDelay()
    {
        // Each handler records the managed thread it ran on; a handler that never ran leaves 0,
        // which fails the comparison with the main thread.
        int main = Environment.CurrentManagedThreadId, initialized = 0, ready = 0;
        Action onInitialized = () => initialized = Environment.CurrentManagedThreadId, onReady = () => ready = Environment.CurrentManagedThreadId;
        FirebaseController.OnFirebaseInitialized += onInitialized;
        FirebaseController.OnFirebaseRemoteConfigServiceReady += onReady;
        try
        {
            StartGame("{\"int_ad_delay\": 30}");
            EngineHost.RunSeconds(1.2f);
            Assert.Equal(30, AdController.Instance.IntrestitialDelay);
            Assert.True(FirebaseController.remoteConfig.isSeviceReady);
            // Both events reach the game on the main thread, during a frame.
            Assert.Equal(new[] { main, main }, new[] { initialized, ready });
        }
        finally
        {
            // The events are static, so the handlers are removed in finally to keep them out of
            // later tests.
            FirebaseController.OnFirebaseInitialized -= onInitialized;
            FirebaseController.OnFirebaseRemoteConfigServiceReady -= onReady;
        }
    }

    [Fact]
    public void RemoteConfigKeepsDefaultsWithoutAFetch()
    {
        // A missing, malformed or unrelated config leaves the delay at its default of 60; only the
        // parseable one marks the service ready, and the absent key returns the given fallback 7.
        foreach (var json in new[] { null, "not json", "{\"other\": 5}" })
        {
            Reset(json);
            AdController ads = null;
            Scene(() =>
            {
                new GameObject("Firebase").AddComponent<FirebaseController>();
                ads = new GameObject("AdController").AddComponent<AdController>();
            });
            EngineHost.RunSeconds(1.2f);
            Assert.Equal(60, ads.IntrestitialDelay);
            Assert.Equal(json == "{\"other\": 5}", FirebaseController.remoteConfig.isSeviceReady);
            Assert.Equal(7, FirebaseController.remoteConfig.GetLong("int_ad_delay", 7));
        }
    }

    static void Sub(string id, string receipt)
    {
        // A null receipt leaves the product unbought.
        var p = new Product(new ProductDefinition(id, id, ProductType.Subscription), new ProductMetadata("4.99", "USD"));
        if (receipt != null)
            p.SetReceiptForTest(receipt);
        CodelessIAPStoreListener.Catalog.Add(p);
    }

    /// <summary>
    /// Purchase time is daysAgo before now; without expiresAfterDays the subscription auto-renews
    /// and expires 1000 days after purchase; developerPayload false writes an empty object, which
    /// reporting is expected to skip.
    /// </summary>
    static string Receipt(double daysAgo, double? expiresAfterDays = null, bool developerPayload = true)
    {
        var bought = DateTimeOffset.Now.AddDays(-daysAgo);
        var json = JsonSerializer.Serialize(new
        {
            purchaseTime = bought.ToUnixTimeMilliseconds(),
            autoRenewing = expiresAfterDays == null,
            expiryTimeMillis = bought.AddDays(expiresAfterDays ?? 1000).ToUnixTimeMilliseconds(),
            developerPayload = developerPayload ? "{\"is_free_trial\":false,\"has_introductory_price_trial\":false}" : "{}",
        });
        // The purchase JSON is nested as a string inside Payload, which is itself a string inside
        // the outer object; P1W is an ISO 8601 one-week period.
        var payload = JsonSerializer.Serialize(new { json, signature = "sig", skuDetails = "{\"subscriptionPeriod\":\"P1W\"}" });
        return JsonSerializer.Serialize(new { Store = "GooglePlay", Payload = payload });
    }

    static void Reporting()
    {
        Scene(() =>
        {
            new GameObject("Tenjin").AddComponent<TenjinController>().APIKEY_GOOGLE = "key";
            new GameObject("Reporting").AddComponent<SubscriptionReporting>();
        });
        EngineHost.RunSeconds(4.1f);
    }

    [Fact]
    public void AnalyticsFollowTheGame()
    {
        StartGame();
        EngineHost.RunSeconds(4.2f);
        Assert.True(EngineHost.Click("PlayButton"));
        EngineHost.RunSeconds(1);
        GameManager.Instance.CheckGameOver();
        EngineHost.RunFrames(2);
        GamePlayPanelControl.Instance.SkipTheLevel();
        EngineHost.RunSeconds(1);
        Assert.True(EngineHost.Click("NextButton"));
        EngineHost.RunSeconds(1);
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        foreach (var line in new[] { "FB.ActivateApp", "NewProgressionEvent Start:Level:1", "level_start Level 1",
            "NewProgressionEvent Fail:Level:1", "level_fail Level 1", "NewDesignEvent Level 1 Skipped", "level_skip Level 1",
            "NewProgressionEvent Complete:Level:1", "level_complete Level 1", "[iap] store initialised with 6 products" })
            Assert.True(Logged(line), line);
        // Level 1 starts twice, on play and again after the fail, and level 2 once after Next; the
        // connect line appears twice, after start and after the pause and resume.
        Assert.Equal(2, Count("Start:Level:1"));
        Assert.Equal(2, Count("level_start Level 1"));
        Assert.Equal(1, Count("level_start Level 2"));
        Assert.Equal(2, Count("Tenjin(TENJIN_GOOGLE_API_KEY) Connect"));
        Assert.False(Logged("Transaction") || Logged("[error]"));
    }

    [Fact]
    public void SubscriptionsReportOnlyUnreportedCyclesOfGoodReceipts()
    {
        Reset();
        Sub("unpaid", null);
        Reporting();
        Assert.True(Logged("[iap] store initialised with 1 products"));
        Assert.False(Logged("Transaction") || PlayerPrefs.HasKey("reportedCycles_unpaid"));

        Reset();
        // Twenty-two days hold three whole weeks; with two already reported, one transaction is
        // sent and the count becomes 3. The expired one's 30 days hold four whole weeks, all
        // unreported, giving 1 + 4 = 5 transactions.
        PlayerPrefs.SetInt("reportedCycles_weekly", 2);
        Sub("weekly", Receipt(22));
        Sub("expired", Receipt(60, 30));
        Sub("nopayload", Receipt(22, null, false));
        Sub("unpaid", null);
        Reporting();
        Assert.Equal(1, Count("Tenjin(key) Transaction weekly USD 1 4.99"));
        Assert.Equal(3, PlayerPrefs.GetInt("reportedCycles_weekly"));
        Assert.Equal(4, Count("Tenjin(key) Transaction expired"));
        Assert.False(Logged("Transaction nopayload") || PlayerPrefs.HasKey("reportedCycles_nopayload"));
        Assert.Equal(5, Count("Transaction"));
    }

    [Fact]
    public void SmallPartsInTheDemoScene()
    {
        StartDemo("consent");
        MoPubAndroid.GdprApplies = true;
        foreach (var b in new[] { "BurstParticlesButton", "BurstParticlesButton", "StartParticlesButton", "MoveParticlesButton", "URLButton" })
            Assert.True(EngineHost.Click(b), b);
        EngineHost.Frame();
        // Two bursts give 20 particles, and the move button places the image at (200, 300); reset
        // returns it to the screen centre.
        Assert.Contains("particles 20 playing, image at (200.0, 300.0)", EngineHost.ScreenText());
        EngineHost.Click("StopParticlesButton");
        EngineHost.Click("ResetParticlesButton");
        EngineHost.Frame();
        Assert.Contains("particles 20 stopped, image at (540.0, 960.0)", EngineHost.ScreenText());
        Assert.Equal("[url] https://www.example.com/more-games", EngineHost.Log.Find(l => l.StartsWith("[url]")));
        EngineHost.RunSeconds(1.2f);
        foreach (var b in new[] { "ManageDataButton", "PrivacyPolicyButton", "ConsentSettingsButton", "ConsentBackButton", "PrivacyPolicyButton" })
            Assert.True(EngineHost.Click(b), b);
        // The privacy policy is opened twice in the sequence above, so its link is logged twice.
        Assert.Equal(2, Count("[url] https://www.example.com/privacy"));
    }

    [Fact]
    public void PayMenuGetsAnUnpaidResult()
    {
        StartDemo("pay");
        Assert.True(EngineHost.Click("Call Pay"));
        EngineHost.RunFrames(2);
        Assert.True(Logged("[iap] FB.Canvas.Pay  purchaseitem 1 -> cancelled"));
        Assert.Contains("Result: Cancelled", EngineHost.ScreenText());
    }

    [Fact]
    public void LiquidIsCompositedOverTheScreen()
    {
        StartGame();
        // One frame after the screen becomes 720 by 1280, the liquid texture matches that size and
        // the liquid camera has no target texture.
        EngineHost.SetScreen(720, 1280);
        EngineHost.Frame();
        var ui = Camera.main.GetComponent<UICamera>();
        var tex = ui._material.GetTexture("_LiquidTex");
        Assert.True(tex.width == 720 && tex.height == 1280);
        Assert.Null(ui._liquidCamera.targetTexture);
    }
}
