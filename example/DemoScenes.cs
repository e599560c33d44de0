using System;
using UnityEngine;
using UnityEngine.UI;

// The SDK sample scenes, each registered as scene 0 of its own run.
public static class DemoScenes
{
    public static bool Register(string name)
    {
        Action build = name switch { "mopub" => Mopub, "consent" => Consent, "pay" => Pay, _ => null };
        if (build == null) return false;
        EngineHost.RegisterScene(name, build);
        return true;
    }

    static Transform Root(string name)
    {
        var root = Ui.Node(name, null, Screen.width / 2f, Screen.height / 2f);
        root.AddComponent<Canvas>();
        return root.transform;
    }

    static void Mopub()
    {
        var p = Root("MopubDemoPanel");
        var demo = p.gameObject.AddComponent<MopubDemo>();
        demo.txtBannerStatus = Ui.Text("BannerStatus", p, "Banner", 0, 600);
        demo.txtInterstitialStatus = Ui.Text("InterstitialStatus", p, "Interstitial", 0, 500);
        demo.txtRewardedStatus = Ui.Text("RewardedStatus", p, "Rewarded", 0, 400);
        Ui.Button("ShowBannerButton", p, demo.ShowBanner, 0, 100);
        Ui.Button("ShowInterstitialButton", p, demo.ShowInterstitials, 0, -100);
        Ui.Button("ShowRewardedVideoButton", p, demo.ShowRewardedVideo, 0, -300);
    }

    static void Consent()
    {
        var ctl = new GameObject("Controller");
        ctl.AddComponent<AdController>();
        ctl.AddComponent<CrossPromoController>();
        var tj = ctl.AddComponent<TenjinController>();
        tj.APIKEY_IOS = "TENJIN_IOS_API_KEY";
        tj.APIKEY_GOOGLE = "TENJIN_GOOGLE_API_KEY";
        var p = Root("DemoScenePanel");
        var demo = p.gameObject.AddComponent<DemoScene>();
        var manage = Ui.Button("ManageConsentButton", p, null, 0, 700);
        var toast = Ui.Text("Toast", p, "", 0, 800);
        typeof(DemoScene).GetField("btnManageGDPRConsent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo, manage);
        typeof(DemoScene).GetField("txtToast", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo, toast);
        Ui.ButtonWith<string>("ShowToastButton", p, demo.ShowToast, "Hello from the demo scene", 0, 500);
        Ui.Button("ShowCrossPromoButton", p, demo.ShowCrossPromo, 0, 400);
        Ui.Button("HideCrossPromoButton", p, demo.HideCrossPromo, 0, 300);
        var cp = ctl.GetComponent<CrossPromoController>();
        Ui.Button("CrossPromoInterstitialButton", p, cp.ShowInterstital, 0, 200);
        Ui.Button("CancelCrossPromoInterstitialButton", p, cp.HideInterstital, 0, 100);
        var url = Ui.Button("URLButton", p, null, 0, 0);
        Ui.Text("URL", url.transform, " https://www.example.com/more-games ");
        url.gameObject.AddComponent<URLButton>();
        var ps = new GameObject("Particles").AddComponent<ParticleSystem>();
        ps.Stop();
        var player = p.gameObject.AddComponent<ParticlesPlayer>();
        player.particles = ps;
        Ui.ButtonWith<int>("BurstParticlesButton", p, player.ShowParticles, 10, 0, -100);
        Ui.Button("StartParticlesButton", p, player.StartContinuousEmission, 0, -200);
        Ui.Button("StopParticlesButton", p, player.StopEmission, 0, -300);
        var image = Ui.Image("ParticleImage", p, 0, -600);
        var shower = p.gameObject.AddComponent<ParticlesDisplayer>();
        shower.imageTransform = (RectTransform)image.transform;
        Ui.ButtonWith<Vector3>("MoveParticlesButton", p, shower.MoveToPosition, new Vector3(200, 300, 0), 0, -400);
        Ui.Button("ResetParticlesButton", p, shower.ResetPosition, 0, -500);
        var state = Ui.Text("ParticleState", p, "", 0, -700).gameObject.AddComponent<StateText>();
        state.show = () => "particles " + ps.particleCount + (ps.isPlaying ? " playing" : " stopped") + ", image at " + (Vector2)image.transform.position;
        Gdpr(p);
    }

    static void Gdpr(Transform parent)
    {
        var g = Root("GDPRCanvas").gameObject.AddComponent<GDPRConsentManager>();
        var t = g.transform;
        GameObject Window(string name, string text)
        {
            var w = Ui.Panel(name, t, false);
            Ui.Text(name + "Text", w.transform, text, 0, 300);
            return w;
        }
        g.consentWindow = Window("ConsentWindow", "We use your data to show personalised ads and measure the game.");
        Ui.Button("GiveConsentButton", g.consentWindow.transform, g.OnGiveConsentButtonPressed, 0, -100);
        Ui.Button("ManageDataButton", g.consentWindow.transform, g.OnManageDataSettingsButtonPressed, 0, -300);
        g.consentManageDataWindow = Window("ConsentManageDataWindow", "Choose what our partners may do with your data.");
        Ui.ButtonWith<bool>("ConsentSettingsButton", g.consentManageDataWindow.transform, g.OpenConsentSettingsButtonPressed, false, 0, -100);
        Ui.Button("AcceptAllButton", g.consentManageDataWindow.transform, g.OnGiveConsentButtonPressed, 0, -300);
        var sw = g.consentSettingWindow = Window("ConsentSettingWindow", "Analytics and ads consent");
        Sprite on = Ui.Sprite("ToggleOn"), off = Ui.Sprite("ToggleOff");
        foreach (var (name, pref) in new[] { ("AnalyticsToggle", "toggleanalytics"), ("AdsToggle", "toggleads") })
        {
            var b = Ui.Button(name, sw.transform, null);
            var tb = b.gameObject.AddComponent<ToggleButton>();
            tb.btnToggle = b; tb.prefName = pref; tb.imgToggleOn = on; tb.imgToggleOff = off;
            b.gameObject.AddComponent<StateText>().show = () => name + (tb.isToggleOn ? " on" : " off");
        }
        Ui.Button("ConsentAcceptButton", sw.transform, g.OnConsentSettingAcceptButtonPressed, 0, -300);
        g.consentSettingBackButton = Ui.Button("ConsentBackButton", sw.transform, g.OnConsentSettingsBackButtonPressed, -420, 860);
        g.consentSettingCloseButton = Ui.Button("ConsentCloseButton", sw.transform, g.OnConsentSettingCloseButtonPressed, 420, 860);
        g.consentAlertWindow = Window("ConsentAlertWindow", "Without consent the ads you see are not personalised.");
        Ui.ButtonWith<bool>("AlertFixButton", g.consentAlertWindow.transform, g.FixConsentStatusButtonPressed, false, 0, -100);
        Ui.Button("AlertContinueButton", g.consentAlertWindow.transform, g.OnConsentFixSettingsDeclined, 0, -300);
        g.fixConsentAlertWindow = Window("FixConsentAlertWindow", "Ads are limited: consent was declined.");
        Ui.ButtonWith<bool>("FixConsentButton", g.fixConsentAlertWindow.transform, g.FixConsentStatusButtonPressed, false, 0, -100);
        Ui.Button("FixDismissButton", g.fixConsentAlertWindow.transform, g.DisablefixConsentAlertWindow, 0, -300);
        Ui.Button("ResetConsentButton", parent, g.ResetConsent, 0, -800);
    }

    static void Pay()
    {
        var p = Root("PayPanel");
        p.gameObject.AddComponent(typeof(MopubDemo).Assembly.GetType("Facebook.Unity.Example.Pay"));
    }
}

// Shows a state that has no text of its own (particles, a toggle) on the text screen.
public class StateText : MonoBehaviour
{
    public Func<string> show;
    Text text;

    void Update()
    {
        if (!text) text = GetComponent<Text>();
        if (!text)
        {
            var go = new GameObject("State", typeof(RectTransform));
            go.transform.SetParent(transform, false);
            text = go.AddComponent<Text>();
        }
        text.text = show();
    }
}
