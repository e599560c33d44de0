/*
 * Builds three sample scenes entirely in code and registers them with EngineHost by name. Register
 * picks a builder with a switch and hands it to EngineHost.RegisterScene, so no objects are made
 * until the host runs that scene. Each builder starts from Root, a canvas node at the screen
 * centre, then adds sample components and wires buttons to their methods through the Ui helpers.
 * The consent builder also reuses GameScenes.ConsentWindows for its consent windows, and StateText
 * displays values such as particle counts that have no text of their own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The SDK sample scenes, each registered as scene 0 of its own run.
public static class DemoScenes
{
    public static bool Register(string name)
    {
        // Unknown names give null, and Register then returns false without registering anything;
        // matching is exact and case-sensitive, so "Pay" is rejected.
        Action build = name switch { "mopub" => Mopub, "consent" => Consent, "pay" => Pay, _ => null };
        if (build == null) return false;
        EngineHost.RegisterScene(name, build);
        return true;
    }

    static Transform Root(string name)
    {
        // Placed at half the screen width and height, e.g. (540, 960) on a 1080 x 1920 screen;
        // each sample panel and the consent canvas starts from such a root.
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
        // Both fields are non-public instance fields of DemoScene, so they are set through
        // reflection and the name strings must match those fields exactly.
        typeof(DemoScene).GetField("btnManageGDPRConsent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo, manage);
        typeof(DemoScene).GetField("txtToast", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo, toast);
        Ui.ButtonWith<string>("ShowToastButton", p, demo.ShowToast, "Hello from the demo scene", 0, 500);
        Ui.Button("ShowCrossPromoButton", p, demo.ShowCrossPromo, 0, 400);
        Ui.Button("HideCrossPromoButton", p, demo.HideCrossPromo, 0, 300);
        var cp = ctl.GetComponent<CrossPromoController>();
        Ui.Button("CrossPromoInterstitialButton", p, cp.ShowInterstital, 0, 200);
        Ui.Button("CancelCrossPromoInterstitialButton", p, cp.HideInterstital, 0, 100);
        // Made with no click handler; the link text is a child label, and the URLButton component
        // is added once that label exists.
        var url = Ui.Button("URLButton", p, null, 0, 0);
        Ui.Text("URL", url.transform, " https://www.example.com/more-games ");
        url.gameObject.AddComponent<URLButton>();
        var ps = new GameObject("Particles").AddComponent<ParticleSystem>();
        // Stopped right after it is made, so it emits only when the burst or start buttons below
        // call the player.
        ps.Stop();
        var player = p.gameObject.AddComponent<ParticlesPlayer>();
        player.particles = ps;
        // ButtonWith binds a fixed argument, so this button always calls ShowParticles(10).
        Ui.ButtonWith<int>("BurstParticlesButton", p, player.ShowParticles, 10, 0, -100);
        Ui.Button("StartParticlesButton", p, player.StartContinuousEmission, 0, -200);
        Ui.Button("StopParticlesButton", p, player.StopEmission, 0, -300);
        var image = Ui.Image("ParticleImage", p, 0, -600);
        var shower = p.gameObject.AddComponent<ParticlesDisplayer>();
        shower.imageTransform = (RectTransform)image.transform;
        Ui.ButtonWith<Vector3>("MoveParticlesButton", p, shower.MoveToPosition, new Vector3(200, 300, 0), 0, -400);
        Ui.Button("ResetParticlesButton", p, shower.ResetPosition, 0, -500);
        var state = Ui.Text("ParticleState", p, "", 0, -700).gameObject.AddComponent<StateText>();
        // StateText calls this every frame, so the label follows the live particle count, play
        // state and the image's world position as a Vector2.
        state.show = () => "particles " + ps.particleCount + (ps.isPlaying ? " playing" : " stopped") + ", image at " + (Vector2)image.transform.position;
        // The reset button lands on this panel at y -800, while the consent windows get their own
        // canvas.
        Gdpr(p);
    }

    static void Gdpr(Transform parent)
    {
        var g = Root("GDPRCanvas").gameObject.AddComponent<GDPRConsentManager>();
        GameScenes.ConsentWindows(g);
        Ui.Button("ResetConsentButton", parent, g.ResetConsent, 0, -800);
    }

    static void Pay()
    {
        var p = Root("PayPanel");
        // The component type is found by its full name in the assembly that holds MopubDemo
        // instead of being named directly.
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
        // The Text is cached: it is looked up on this object first, otherwise a child named State
        // with its own Text is made once and reused on later frames.
        if (!text) text = GetComponent<Text>();
        if (!text)
        {
            var go = new GameObject("State", typeof(RectTransform));
            go.transform.SetParent(transform, false);
            text = go.AddComponent<Text>();
        }
        // Refreshed every frame, so the label always shows what show returns right now.
        text.text = show();
    }
}
