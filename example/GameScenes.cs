/*
 * Sets up the game's build: Register fills the in-app purchase catalog and registers the home
 * scene followed by one scene per level, and Home.Build assembles the home scene in code when that
 * scene runs. Build creates the persistent managers first, then the cameras and the glass, then
 * the whole UI under one canvas, then the consent windows, and finally a DeviceSupportControl
 * pointed at objects found by name. Home keeps every panel in fields so each panel builder can
 * link to panels made by the others, which is why all panels are created before any is filled.
 * ConsentWindows is shared with the sample scenes and builds the consent windows into a
 * GDPRConsentManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// The game's build settings: the home scene (index 0) and the levels 1..TotalLevel.
public static class GameScenes
{
    /// <summary>
    /// Register makes one scene per level from this, Home copies it into GameManager and derives
    /// the number of level sets from it, so changing it changes all three.
    /// </summary>
    public const int TotalLevel = 310;

    public static void Register()
    {
        // Six products, each using its id as both product id and store id and all sharing the same
        // metadata; the four coin amounts match the four pack buttons built in Home.Shop.
        foreach (var (id, type) in new[] { ("coins_1000", ProductType.Consumable), ("coins_6000", ProductType.Consumable), ("coins_13000", ProductType.Consumable),
            ("coins_27000", ProductType.Consumable), ("no_ads", ProductType.NonConsumable), ("vip_weekly", ProductType.Subscription) })
            CodelessIAPStoreListener.Catalog.Add(new Product(new ProductDefinition(id, id, type), new ProductMetadata("$0.99", "USD")));
        // Registered before the levels, so Home comes first and Level1 onward follow; the Home
        // instance is only made when the scene is built.
        EngineHost.RegisterScene("Home", () => new Home().Build());
        for (int n = 1; n <= TotalLevel; n++)
        {
            // A fresh copy per pass is needed because a for loop's n is one shared variable:
            // capturing n directly would make every level lambda see its final value 311 instead
            // of 1..310.
            int level = n;
            EngineHost.RegisterScene("Level" + n, () => LevelScenes.Build(level));
        }
    }

    // The GDPR consent windows of GDPRConsentManager, in the home scene and the consent sample scene.
    public static void ConsentWindows(GDPRConsentManager g)
    {
        var t = g.transform;
        // Every window is a panel under the manager's transform with its message at y 300; the
        // caller keeps the returned object in a manager field and hangs buttons on it.
        GameObject Window(string name, string text)
        {
            var w = Ui.Panel(name, t, false);
            Ui.Text("Message", w.transform, text, 0, 300);
            return w;
        }
        // The first window offers two paths: give consent at once, or open the manage-data window.
        g.consentWindow = Window("ConsentWindow", "We use your data to show personalised ads and measure the game.");
        Ui.Button("GiveConsentButton", g.consentWindow.transform, g.OnGiveConsentButtonPressed, 0, -100);
        Ui.Button("ManageDataButton", g.consentWindow.transform, g.OnManageDataSettingsButtonPressed, 0, -300);
        g.consentManageDataWindow = Window("ConsentManageDataWindow", "Choose what our partners may do with your data.");
        // Calls OpenConsentSettingsButtonPressed with false; the privacy button that Home adds to
        // the settings panel calls the same method with true.
        Ui.ButtonWith<bool>("ConsentSettingsButton", g.consentManageDataWindow.transform, g.OpenConsentSettingsButtonPressed, false, 0, -100);
        // Accept all uses the same handler as the give-consent button in the first window.
        Ui.Button("AcceptAllButton", g.consentManageDataWindow.transform, g.OnGiveConsentButtonPressed, 0, -300);
        // No handler is bound; the button carries the policy link as a child label plus a
        // URLButton component.
        var url = Ui.Button("PrivacyPolicyButton", g.consentManageDataWindow.transform, null, 0, -500);
        Ui.Text("PrivacyPolicyUrl", url.transform, "https://www.example.com/privacy");
        url.gameObject.AddComponent<URLButton>();
        var sw = g.consentSettingWindow = Window("ConsentSettingWindow", "Analytics and ads consent");
        // Loaded once and shared by both toggles.
        var on = Ui.Sprite("ToggleOn");
        var off = Ui.Sprite("ToggleOff");
        // Each pair is the toggle's object name and its prefName; foreach gives every pass its own
        // name and tb, so each StateText lambda reports its own toggle.
        foreach (var (name, pref) in new[] { ("AnalyticsToggle", "toggleanalytics"), ("AdsToggle", "toggleads") })
        {
            // Analytics sits at y 100 and Ads at y -100.
            var b = Ui.Button(name, sw.transform, null, 0, name == "AdsToggle" ? -100 : 100);
            var tb = b.gameObject.AddComponent<ToggleButton>();
            tb.btnToggle = b; tb.prefName = pref; tb.imgToggleOn = on; tb.imgToggleOff = off;
            b.gameObject.AddComponent<StateText>().show = () => name + (tb.isToggleOn ? " on" : " off");
        }
        Ui.Button("ConsentAcceptButton", sw.transform, g.OnConsentSettingAcceptButtonPressed, 0, -300);
        // Back and close sit in the top corners at x -420 and 420, y 860, and unlike the other
        // buttons they are stored on the manager.
        g.consentSettingBackButton = Ui.Button("ConsentBackButton", sw.transform, g.OnConsentSettingsBackButtonPressed, -420, 860);
        g.consentSettingCloseButton = Ui.Button("ConsentCloseButton", sw.transform, g.OnConsentSettingCloseButtonPressed, 420, 860);
        g.consentAlertWindow = Window("ConsentAlertWindow", "Without consent the ads you see are not personalised.");
        // The alert and fix-alert windows both call FixConsentStatusButtonPressed with false and
        // differ in their second button, which either declines or just dismisses.
        Ui.ButtonWith<bool>("AlertFixButton", g.consentAlertWindow.transform, g.FixConsentStatusButtonPressed, false, 0, -100);
        Ui.Button("AlertContinueButton", g.consentAlertWindow.transform, g.OnConsentFixSettingsDeclined, 0, -300);
        g.fixConsentAlertWindow = Window("FixConsentAlertWindow", "Ads are limited: consent was declined.");
        Ui.ButtonWith<bool>("FixConsentButton", g.fixConsentAlertWindow.transform, g.FixConsentStatusButtonPressed, false, 0, -100);
        Ui.Button("FixDismissButton", g.fixConsentAlertWindow.transform, g.DisablefixConsentAlertWindow, 0, -300);
    }
}

// The home scene: persistent managers, cameras, the home glass, the UI root with every panel, the GDPR windows.
class Home
{
    /// <summary>
    /// All of these are created in Canvas before any is filled, because the panel builders read
    /// each other's fields; HomePanel alone links trophy, vip, store, shop, wheel and spinner.
    /// </summary>
    GameObject home, play, complete, levels, store, shop, settings, trophy, wheel, scratch, vip, spinner;
    /// <summary>
    /// Made in Managers before Canvas runs, then handed to the home, level-complete, shop, wheel
    /// and scratch builders.
    /// </summary>
    GameObject confetti, starParticle;
    Image coin;
    Transform canvas;

    /// <summary>
    /// 22050 samples of one channel at 44100 Hz, so every clip is half a second long; the last
    /// argument makes it a non-streamed clip.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);
    /// <summary>
    /// Shifts from green to red as i goes from 0 to n, with blue fixed at v / 2; e.g. Hue(3, 12,
    /// 0.9f) is (0.225, 0.675, 0.45, 1). v * i is already a float, so the divisions by n are not
    /// integer divisions.
    /// </summary>
    static Color Hue(int i, int n, float v) => new Color(v * i / n, v * (n - i) / n, v * 0.5f, 1);
    static readonly Color Gold = new Color(1, 0.85f, 0.2f, 1), Grey = new Color(0.5f, 0.5f, 0.5f, 1);
    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    public void Build()
    {
        // Order matters: Managers makes the confetti, star particle and coin that the panel
        // builders use; Canvas must run before UIBGImages and the name lookups below, and Gdpr
        // before GDPRAlertBox is read, since ConsentWindows is what sets fixConsentAlertWindow.
        Managers(out var theme, out var gdpr);
        World.Cameras();
        var glass = new GameObject("HomeGlass");
        glass.transform.position = new Vector3(0, -1, 0);
        Add<SpriteRenderer>(glass).sprite = Ui.Sprite("Glass");
        foreach (var part in new[] { "HomeWine", "HomeStraw" })
            new GameObject(part, typeof(SpriteRenderer)).transform.SetParent(glass.transform, false);
        // Child 1 is HomeStraw, the second part made above, so the straw starts hidden.
        glass.transform.GetChild(1).gameObject.SetActive(false);
        var hw = Add<HomeWineControl>(glass);
        hw.VIPGlassSprite = Ui.Sprite("VIPGlass");
        hw.NormalGlassSprite = Ui.Sprite("Glass");
        Canvas();
        theme.UIBGImages = new[] { store.GetComponent<Image>(), levels.GetComponent<Image>(), settings.GetComponent<Image>(), trophy.GetComponent<Image>() };
        Gdpr(gdpr);
        var dsc = Add<DeviceSupportControl>(new GameObject("DeviceSupportControl"));
        // Each name is searched from the game canvas root only, so the GDPR canvas is not
        // searched; a name with no match leaves null in the array.
        dsc.ToPanels = new[] { "HomeTop", "GamePlayTop", "LevelCompleteTop", "LevelTop", "StoreTop", "SettingsTop", "TrophyTop", "ShopTop" }
            .Select(n => Find(canvas, n)).ToArray();
        // Searched under the gameplay panel alone, so objects with the same name on other panels
        // are never picked.
        dsc.remainingBallPanel = Find(play.transform, "RemainingBallPanel");
        dsc.SkipButton = Find(play.transform, "SkipButton");
        dsc.ShopPanel = shop;
        dsc.FortuneWheelPanel = wheel;
        dsc.VIPBadge = Find(home.transform, "VIPButton");
        dsc.scratchPanel = Find(scratch.transform, "ScratchContent");
        dsc.VIPTopPanel = Find(vip.transform, "VIPTop");
        dsc.VIPTopItemPanel = Find(vip.transform, "VIPTopItems");
        dsc.VIPOtherItemPanel = Find(vip.transform, "VIPOtherItems");
        dsc.VIPTS = Find(vip.transform, "VIPTerms");
        dsc.GDPRAlertBox = gdpr.fixConsentAlertWindow;
    }

    /// <summary>
    /// Depth-first, pre-order search that tests the root itself first and returns the first match,
    /// so with duplicate names the earliest in tree order wins; null when nothing matches.
    /// </summary>
    static GameObject Find(Transform root, string name)
    {
        if (root.name == name) return root.gameObject;
        foreach (Transform c in root) { var f = Find(c, name); if (f != null) return f; }
        return null;
    }

    void Managers(out ThemeManager theme, out GDPRConsentManager gdpr)
    {
        var audio = new GameObject("AudioManager");
        // Three AudioSources share one object: music, sound effects, and the scratch sound, which
        // gets its own looping source with its clip preset.
        var am = Add<AudioManager>(audio);
        am.ASMusic = Add<AudioSource>(audio);
        am.ASSFX = Add<AudioSource>(audio);
        am.ASSC = Add<AudioSource>(audio);
        am.ASSC.clip = Clip("ScratchSFX");
        am.ASSC.loop = true;
        am.BGMusic = Clip("BGMusic"); am.ButtonSFX = Clip("ButtonSFX"); am.starSFX = Clip("starSFX"); am.BadgeSFX = Clip("BadgeSFX");
        am.ConfettiSFX = Clip("ConfettiSFX"); am.BallPlatfromSFX = Clip("BallPlatfromSFX"); am.BallBallSFX = Clip("BallBallSFX");
        am.CoinGrabSFX = Clip("CoinGrabSFX"); am.spinWheelSpin = Clip("SpinWheelSFX"); am.spinWheelPrize = Clip("SpinWheelPrizeSFX");
        am.ropeBreakSFX = Clip("RopeBreakSFX"); am.SpringSFX = Clip("SpringSFX");
        am.BallHitGlassSFX = new[] { Clip("BallHitGlass0"), Clip("BallHitGlass1"), Clip("BallHitGlass2") };
        am.GlassBreakSFX = new[] { Clip("GlassBreak0"), Clip("GlassBreak1") };

        theme = Add<ThemeManager>(new GameObject("ThemeManager"));
        // Both arrays are sized by the ThemeManager's own theme count.
        theme.BackGroundSprite = Ui.Sprites("Background", theme.NumberOfTheme);
        theme.FloorSprite = Ui.Sprites("Floor", theme.NumberOfTheme);
        // Colours are spread over a fixed 12 steps whatever numberOfWineColor is; the glass tint
        // uses v 0.9 and the wine itself the darker 0.6.
        for (int i = 0; i < theme.numberOfWineColor; i++) { theme.wineGlassColor[i] = Hue(i, 12, 0.9f); theme.wineColor[i] = Hue(i, 12, 0.6f); }
        theme.WineMaterial = new Material(Shader.Find("Wine")) { name = "WineMaterial" };
        theme.backGround = Ui.Asset(new GameObject("Background", typeof(SpriteRenderer)));
        theme.floor = Ui.Asset(new GameObject("Floor", typeof(SpriteRenderer)));
        // The floor sits at y -4.5, below the home glass at y -1.
        theme.floor.transform.position = new Vector3(0, -4.5f, 0);

        Add<Level_json_manager>(new GameObject("Level_json_manager"));
        var gm = Add<GameManager>(new GameObject("GameManager"));
        // Copied from GameScenes so the manager's level count matches the registered
        // Level1..Level310 scenes.
        gm.TotalLevel = GameScenes.TotalLevel;
        gm.BallPrefab = LevelScenes.BallPrefab();
        Add<SDKManager>(new GameObject("SDKManager"));

        var ctl = new GameObject("Controller");
        Add<ControllerScript>(ctl);
        Add<AdController>(ctl);
        Add<FirebaseController>(ctl);
        Add<FacebookManager>(ctl);
        var tj = Add<TenjinController>(ctl);
        // The same two key fields are set on this controller in the consent sample scene.
        tj.APIKEY_IOS = "TENJIN_IOS_API_KEY";
        tj.APIKEY_GOOGLE = "TENJIN_GOOGLE_API_KEY";
        Add<SubscriptionReporting>(ctl);
        Add<CrossPromoController>(ctl);

        var g = Ui.Node("GDPRCanvas", null, Screen.width / 2f, Screen.height / 2f);
        // Sorting order 10 draws this canvas above the game canvas, which keeps the default order,
        // so consent windows cover the game UI.
        Add<Canvas>(g).sortingOrder = 10;
        gdpr = Add<GDPRConsentManager>(g);

        confetti = Ui.Asset(new GameObject("ConfettiParticle", typeof(ParticleSystem), typeof(ParticlesPlayer)));
        // The player drives the particle system on its own object.
        confetti.GetComponent<ParticlesPlayer>().particles = confetti.GetComponent<ParticleSystem>();
        starParticle = Ui.Asset(new GameObject("StarParticle", typeof(ParticleSystem)));
        // Made with no parent; this image becomes the Coin of several panel controllers.
        coin = Ui.Asset(Ui.Image("FlyingCoin", null));
    }

    void Canvas()
    {
        var root = Ui.Node("GameCanvas", null, Screen.width / 2f, Screen.height / 2f);
        canvas = root.transform;
        Add<Canvas>(root);
        var gcc = Add<GameCanvasControl>(root);
        // HomePanel is the only panel made without the false flag; gameplay is a plain node with
        // active false, and every other panel passes false.
        gcc.HomePanel = home = Ui.Panel("HomePanel", canvas);
        gcc.GamePlayPanel = play = Ui.Node("GamePlayPanel", canvas, active: false);
        gcc.LevelCompletePanel = complete = Ui.Panel("LevelCompletePanel", canvas, false);
        gcc.LevelPanel = levels = Ui.Panel("LevelPanel", canvas, false);
        store = Ui.Panel("StorePanel", canvas, false);
        shop = Ui.Panel("ShopPanel", canvas, false);
        settings = Ui.Panel("SettingsPanel", canvas, false);
        trophy = Ui.Panel("TrophyPanel", canvas, false);
        wheel = Ui.Panel("FortuneWheelPanel", canvas, false);
        scratch = Ui.Panel("ScratchCardPanel", canvas, false);
        vip = Ui.Panel("VIPPopUpPanel", canvas, false);
        spinner = Ui.Panel("IAPLoadingPanel", canvas, false);
        // Every panel object exists at this point, so the fill order is free to link any panel to
        // any other.
        HomePanel(); GamePlay(); LevelComplete(); LevelSelect(); Store(); Shop(); Settings(); Trophy(); Wheel(); Scratch(); Vip();
        var lp = Add<IAPLoadingPanelControl>(spinner);
        lp.LoadingCircle = Ui.Image("LoadingCircle", spinner.transform).gameObject;
        Ui.Text("LoadingText", spinner.transform, "PLEASE WAIT", 0, -120);
    }

    void HomePanel()
    {
        var h = Add<HomePanelControl>(home);
        var t = home.transform;
        // Each top bar is a node at y 860; buttons inside it are offset only in x, such as -380 or
        // 420.
        var top = Ui.Node("HomeTop", t, 0, 860).transform;
        h.CoinButtton = Ui.Counter(Ui.Button("CoinButton", top, h.OnCoinButttonPressed, -380), "Coin");
        h.SettingsButton = Ui.Button("SettingsButton", top, h.OnSettingsButtonPressed, 420);
        h.PlayButton = Ui.Button("PlayButton", t, h.OnPlayButtonPressed, 0, -300);
        h.StoreButton = Ui.Button("StoreButton", t, h.OnStoreButtonPressed, -300, -600);
        // Offset (60, 60) from the store button's centre and made with the false flag, like the
        // store badge on the level-complete panel.
        var ind = Ui.Image("StoreIndicator", h.StoreButton.transform, 60, 60, false);
        Add<IndicatorAnimation>(ind.gameObject);
        Ui.Text("CanBuyText", ind.transform, "CAN BUY");
        h.LevelSelectButton = Ui.Button("LevelButton", t, h.OnLevelSelectButtonPressed, 0, -600);
        // Ui.Toggle takes a target panel and a flag: buttons that open a panel pass true, the back
        // and close buttons pass false.
        Ui.Toggle("TrophyButton", t, trophy, true, 300, -600);
        h.NoAdsButton = Ui.Button("NoAdsButton", t, h.OnNoAdsButtonPressed, -420, 700);
        var badge = Ui.Toggle("VIPButton", t, vip, true, 420, 700);
        h.VIPBadge = badge.GetComponent<Image>();
        var icon = Ui.Image("VIPBadgeIcon", badge.transform).gameObject;
        // The animation's target is the icon it is attached to.
        Add<VIPBadgeAnimation>(icon).VIPBadge = icon;
        h.StorePanel = store; h.SettingPanel = settings; h.shopPanel = shop; h.IAPLoadingPanel = spinner;
        h.Coin = coin; h.ConfettiParticle = confetti; h.FortuneWheelPanel = wheel;
    }

    void GamePlay()
    {
        Add<GamePlayPanelControl>(play);
        var top = Ui.Node("GamePlayTop", play.transform, 0, 860).transform;
        // The click handler comes from the GamePlayPanelControl added just above.
        var skip = Ui.Button("SkipButton", top, play.GetComponent<GamePlayPanelControl>().OnSkipButtonPressed, -380);
        var sbc = Add<SkipButtonControl>(skip.gameObject);
        sbc.videoImage = Ui.Image("SkipVideoIcon", skip.transform).gameObject;
        sbc.SkipCurrencyImage = Ui.Image("SkipCount", skip.transform).gameObject;
        Ui.Text("SkipCountText", sbc.SkipCurrencyImage.transform, "0");
        // Parented to the gameplay panel, not the top bar, at (-380, 700): the same x as the skip
        // button and 160 below its y of 860.
        sbc.HandImage = Ui.Image("HandImage", play.transform, -380, 700, false).gameObject;
        Ui.Text("HandHint", sbc.HandImage.transform, "TRY SKIP");
        // The remaining-ball icons are laid out by a grid with 10 units between columns.
        Add<GridLayoutGroup>(Ui.Node("RemainingBallPanel", top, 380)).spacing = new Vector2(10, 0);
    }

    void LevelComplete()
    {
        var c = Add<LevelCompletePanelControl>(complete);
        var t = complete.transform;
        c.TopPanel = Ui.Node("LevelCompleteTop", t, 0, 860, false);
        c.LevelNumberText = Ui.Text("LevelText", c.TopPanel.transform, "LEVEL 1");
        c.HomeButton = Ui.Button("HomeButton", c.TopPanel.transform, c.OnHomeButtonPressed, -420);
        c.CoinButton = Ui.Counter(Ui.Button("CoinButton", c.TopPanel.transform, c.OnCoinButtonPressed, 380), "Coin");

        c.StarPanel = Ui.Node("StarPanel", t, 0, 400, false);
        var sp = Add<StarPanelActivity>(c.StarPanel);
        sp.CompleteBadge = Ui.Image("CompleteBadge", c.StarPanel.transform, 0, 200, false);
        Ui.Text("CompleteText", sp.CompleteBadge.transform, "LEVEL COMPLETE");
        // The side stars sit at y 0 and the middle star is raised to 50.
        sp.stars = new[] { Ui.Image("Star1", c.StarPanel.transform, -200, 0, false), Ui.Image("Star2", c.StarPanel.transform, 0, 50, false), Ui.Image("Star3", c.StarPanel.transform, 200, 0, false) };
        sp.starCompleteColor = Gold; sp.StarUncommpleteColor = Grey;
        sp.StarParticle = starParticle; sp.ConfettiParticle = confetti; sp.LevelCompletePanel = complete;

        c.SkipPanel = Ui.Panel("SkipPanel", t, false, 0, 400);
        Ui.Text("SkipText", c.SkipPanel.transform, "LEVEL SKIPPED");
        c.ExtraStarPanel = Ui.Panel("ExtraStarPanel", t, false, 0, 0);
        var e = c.ExtraStarPanel.transform;
        Ui.Image("ExtraStarBack", e);
        Ui.Text("ExtraStarTitle", e, "GET THE 3RD STAR", 0, 150);
        c.SkipButton = Ui.Button("SkipStarButton", e, c.OnSkipButtonPressed, 0, -250);
        Ui.Image("ExtraStarVideoIcon", e, -120, -80);
        c.StarCollectButon = Ui.Button("CollectStarButton", e, c.OnStarCollectButtonPressed, 0, -80);

        c.starCoinPanel = Ui.Panel("StarCoinPanel", t, false, 0, 150);
        c.StarCoinText = Ui.Text("StarCoinText", c.starCoinPanel.transform, "0");

        // This button hosts the RewardedVideoControl, and its spin, coin and scratch-card offers
        // are children of the button.
        c.RewardVideoButton = Ui.Button("RewardVideoButton", t, c.OnRewardVideoButtonPressed, 0, -100, false);
        var rv = Add<RewardedVideoControl>(c.RewardVideoButton.gameObject);
        var r = c.RewardVideoButton.transform;
        rv.SpinAndCoinPanel = Ui.Panel("SpinAndCoinPanel", r, false);
        rv.wheelToRotate = Ui.Image("WheelOffer", rv.SpinAndCoinPanel.transform).gameObject;
        Ui.Image("CoinOffer", rv.SpinAndCoinPanel.transform);
        rv.prizeText = Ui.Text("PrizeText", rv.SpinAndCoinPanel.transform, "");
        rv.ScratchCard = Ui.Node("ScratchCardOffer", r, 0, 0, false);
        Ui.Image("ScratchCardOfferImage", rv.ScratchCard.transform);
        Ui.Text("ScratchCardOfferText", rv.ScratchCard.transform, "SCRATCH CARD");
        // Three reward-type sprites and three spin-panel colours, but four scratch-card colours.
        rv.TypeSprite = Ui.Sprites("RewardType", 3);
        rv.SpinPanelColor = new[] { Color.red, Gold, Color.blue };
        rv.scratchCardColor = new[] { Color.red, Color.green, Color.blue, Gold };
        rv.FortuneWheelPanel = wheel; rv.ScratchCardPanel = scratch; rv.levelCompletePanel = complete;

        // Next sits on top; retry, store and level form one row at y -250 with x -300, 0, 300;
        // no-ads sits below at -450.
        c.ButtonPanel = Ui.Node("ButtonPanel", t, 0, -400, false);
        var b = c.ButtonPanel.transform;
        c.NextButton = Ui.Button("NextButton", b, c.OnNextButtonPressed, 0, 0);
        c.RetryButton = Ui.Button("RetryButton", b, c.OnRetryButtonPressed, -300, -250);
        // Stored as ThemeButton although the object is named StoreButton.
        c.ThemeButton = Ui.Button("StoreButton", b, c.OnStoreButtonPressed, 0, -250);
        Ui.Text("CanBuyText", Ui.Image("StoreBadge", c.ThemeButton.transform, 60, 60, false).transform, "CAN BUY");
        c.LevelButton = Ui.Button("LevelButton", b, c.OnLevelButtonPressed, 300, -250);
        c.NoAdsButton = Ui.Button("NoAdsButton", b, c.OnNoAdsButtonPressed, 0, -450);

        c.GiftGivingPanel = Ui.Panel("GiftGivingPanel", t, false);
        Ui.Text("GiftText", c.GiftGivingPanel.transform, "+150");
        c.VIPNag = Ui.Panel("VIPNagPanel", t, false);
        c.UIOverLayImage = Ui.Panel("UIOverlay", t, false);
        c.StorePanel = store; c.shopPanel = shop; c.IAPLoadingPanel = spinner; c.Coin = coin;
    }

    void LevelSelect()
    {
        var lsp = Add<LevelSetPanelControl>(levels);
        // Rounds up to whole sets of ten: (310 + 9) / 10 = 31 sets, with one sprite each.
        int sets = (GameScenes.TotalLevel + 9) / 10;
        lsp.LevelSS = Ui.Sprites("LevelSet", sets);
        var top = Ui.Node("LevelTop", levels.transform, 0, 860).transform;
        Ui.Toggle("LevelBackButton", top, levels, false, -420);
        var list = Ui.Node("LevelSets", levels.transform);
        var small = Ui.Panel("SmallButtonPanel", levels.transform, false);
        Ui.Toggle("SmallLevelBackButton", small.transform, small, false, -420, 860);
        var gsb = Add<GenerateSmallButtons>(Ui.Node("SmallButtons", small.transform));
        // Template with no parent or handler; GenerateSmallButtons receives it as SmallButton.
        var tpl = Ui.Button("SmallLevelButton", null, null);
        Ui.Text("Number", tpl.transform, "1");
        Ui.Image("Shot", tpl.transform);
        var stars = Ui.Node("Stars", tpl.transform).transform;
        // Three star icons, each with a "*" label.
        for (int i = 0; i < 3; i++) Ui.Text("Star", Ui.Image("StarIcon" + (i + 1), stars).transform, "*");
        Ui.Text("LockText", Ui.Image("Lock", tpl.transform).transform, "LOCKED");
        gsb.SmallButton = Ui.Asset(tpl);
        // Runs to sets inclusive: with 31 sets, indices 0..30 become LevelSet1..LevelSet31 and
        // index 31 is the extra ComingSoonButton, 32 buttons in all.
        for (int i = 0; i <= sets; i++)
        {
            bool soon = i == sets;
            // Stacked 120 apart from y 700, so index 31 lands at 700 - 3720 = -3020 inside the
            // LevelSets node.
            var b = Ui.Button(soon ? "ComingSoonButton" : "LevelSet" + (i + 1), list.transform, null, 0, 700 - 120 * i);
            var s = Add<LevelSetButtonControl>(b.gameObject);
            // The handler is bound persistently to this button's own LevelSetButtonControl.
            b.onClick.AddPersistentListener(s.OnLevelSetButtonPressed);
            var bt = b.transform;
            s.Index = i; s.comingSoon = soon;
            s.ScreenShot = Ui.Image("Shot", bt);
            s.Lock = Ui.Image("Lock", bt);
            Ui.Text("LockText", s.Lock.transform, "LOCKED");
            s.LockLayer = Ui.Image("LockLayer", bt);
            s.levelRangeText = Ui.Text("Range", bt, "");
            s.starImage = Ui.Image("StarIcon", bt);
            s.starCollectedText = Ui.Text("StarsText", bt, "");
            s.unlockStarImage = Ui.Image("UnlockStarIcon", bt);
            s.neededStarsToUnlockText = Ui.Text("NeededStars", bt, "");
            s.toUnlockText = Ui.Text("ToUnlock", bt, "TO UNLOCK");
            s.comingSoonText = Ui.Text("ComingSoon", bt, "COMING SOON", 0, 0, false);
            s.LevelSetButtonPanel = list;
            s.SmallButtonGenerator = gsb.gameObject;
            s.SmallButtonPanel = small;
            s.ComingSoonSSColor = Grey;
        }
    }

    void Store()
    {
        var spc = Add<StorePanelControl>(store);
        var top = Ui.Node("StoreTop", store.transform, 0, 860).transform;
        Ui.Toggle("StoreBackButton", top, store, false, -420);
        spc.CoinButton = Ui.Counter(Ui.Toggle("StoreCoinButton", top, shop, true, 380), "Coin");
        var themes = Ui.Node("ThemeList", store.transform, 0, 400);
        Add<GenerateThemeButton>(themes);
        var vipNag = vip;
        for (int i = 0; i < 6; i++)
        {
            // Six buttons 180 apart centred on 0: x = -450, -270, -90, 90, 270, 450.
            var b = Ui.Button("Theme" + i, themes.transform, null, -450 + 180 * i, 0);
            var tc = Add<ThemeButtonControl>(b.gameObject);
            b.onClick.AddPersistentListener(tc.OnThemeButtonButtonPressed);
            var bt = b.transform;
            tc.ThemeNumber = i;
            tc.BG = Ui.Image("BG", bt); tc.Floor = Ui.Image("Floor", bt);
            tc.CoinImage = Ui.Image("CoinIcon", bt); tc.SelectIndicator = Ui.Image("Selected", bt);
            tc.usingText = Ui.Text("UsingText", bt, "", 0, -60); tc.pricetext = Ui.Text("PriceText", bt, "", 0, -60);
            tc.VIPImage = Ui.Image("VIPIcon", bt, 0, 0, false).gameObject;
            Ui.Text("VIPText", tc.VIPImage.transform, "VIP");
            tc.VIPBGColor = Gold; tc.StorePanel = store; tc.shopPanel = shop; tc.VIPNag = vipNag;
        }
        var scroll = Ui.Node("GlassScroll", store.transform, 0, -300);
        Add<ScrollRect>(scroll);
        // The list sits under a Viewport node inside the scroll view; GenerateWineButton fills it
        // from the template below and NameChildren holds the Glass prefix.
        var content = Ui.Node("GlassList", Ui.Node("Viewport", scroll.transform).transform);
        var gwb = Add<GenerateWineButton>(content);
        Add<NameChildren>(content).prefix = "Glass";
        // One template serves every glass button; it is shaped like a theme button but shows a
        // glass with wine.
        var tpl = Ui.Button("GlassButton", null, null);
        var wc = Add<WineColorButtonControl>(tpl.gameObject);
        tpl.onClick.AddPersistentListener(wc.OnWineColorSelectButtonPressed);
        var t = tpl.transform;
        wc.WineGlassPanel = Ui.Node("GlassView", t);
        wc.WineGlass = Ui.Image("Glass", wc.WineGlassPanel.transform);
        wc.Wine = Ui.Image("Wine", wc.WineGlassPanel.transform);
        wc.CoinImage = Ui.Image("CoinIcon", t); wc.SelectIndicator = Ui.Image("Selected", t);
        wc.usingText = Ui.Text("UsingText", t, "", 0, -60); wc.pricetext = Ui.Text("PriceText", t, "", 0, -60);
        wc.VIPImage = Ui.Image("VIPIcon", t, 0, 0, false).gameObject;
        Ui.Text("VIPText", wc.VIPImage.transform, "VIP");
        wc.straw = Ui.Image("Straw", t, 0, 0, false).gameObject;
        wc.shadow = Ui.Image("Shadow", t, 0, 0, false).gameObject;
        wc.VIPBGColor = Gold; wc.VIPGlassSprite = Ui.Sprite("VIPGlass"); wc.RegularSprite = Ui.Sprite("Glass");
        wc.StorePanel = store; wc.shopPanel = shop; wc.VIPNag = vip;
        gwb.WineButton = Ui.Asset(tpl);
    }

    void Shop()
    {
        var s = Add<ShopPanelControl>(shop);
        Ui.Node("ShopTop", shop.transform, 0, 860);
        s.CloseButton = Ui.Button("ShopCloseButton", shop.transform, s.OnCloseButtonPressed, 420, 860);
        var list = Ui.Node("ShopList", shop.transform);
        s.Content = Add<ScrollRect>(list);
        s.Coins100Button = Ui.Button("Coins100Button", list.transform, s.On100CoinsButtonPressed, 0, 500);
        Ui.Text("Coins100Text", s.Coins100Button.transform, "+100 COINS (VIDEO)");
        var packs = new Button[4];
        int[] amounts = { 1000, 6000, 13000, 27000 };
        for (int i = 0; i < 4; i++)
        {
            // Four packs 200 apart from y 300 (300, 100, -100, -300), between the +100 button at
            // 500 and VIP access at -600.
            var b = packs[i] = Ui.Button("IAP" + amounts[i] + "Button", list.transform, null, 0, 300 - 200 * i);
            // Two persistent listeners per pack, in this order: the shop handler with the button
            // itself, then the loading panel set active.
            b.onClick.AddPersistentListener<Button>(s.OnIAPButtonPressed, b);
            b.onClick.AddPersistentListener<bool>(spinner.SetActive, true);
            Ui.Text("IAP" + amounts[i] + "Text", b.transform, amounts[i] + " COINS");
        }
        s.IAP1000Button = packs[0]; s.IAP6000Button = packs[1]; s.IAP13000Button = packs[2]; s.IAP27000Button = packs[3];
        s.VIPAccessButton = Ui.Button("VIPAccessButton", list.transform, s.OnVIPAccessButtonPressed, 0, -600);
        s.VIPPopUpPanel = vip; s.IAPLoadingPanel = spinner; s.Coin = coin;
    }

    void Settings()
    {
        var s = Add<SettingsPanelControl>(settings);
        var t = settings.transform;
        Ui.Node("SettingsTop", t, 0, 860);
        s.BackButton = Ui.Button("SettingsBackButton", t, s.OnBackButtonPressed, -420, 860);
        // Sound, music and vibration form one row at x -250, 0, 250.
        s.SoundButton = Ui.Button("SoundButton", t, s.OnSoundButtonPressed, -250, 400);
        Ui.Image("SoundIcon", s.SoundButton.transform);
        s.MusicButton = Ui.Button("MusicButton", t, s.OnMusicButtonPressed, 0, 400);
        Ui.Image("MusicIcon", s.MusicButton.transform);
        s.vibrationButton = Ui.Button("VibrationButton", t, s.OnvibrationButtonPressed, 250, 400);
        Ui.Image("VibrationIcon", s.vibrationButton.transform);
        var noAds = Ui.Node("NoAdsPanel", t, 0, 150).transform;
        s.NoAdsButton = Ui.Button("SettingsNoAdsButton", noAds, s.OnNoAdsButtonPressed);
        s.RestoreIAPButton = Ui.Button("RestoreButton", t, s.OnRestoreIAPButtonPressed, 0, 0);
        s.RateButton = Ui.Button("RateButton", t, s.OnRateButtonPressed, -250, -200);
        s.FBButton = Ui.Button("FacebookButton", t, s.OnFBButtonPressed, 0, -200);
        s.InstaButton = Ui.Button("InstagramButton", t, s.OnInstaButtonPressed, 250, -200);
        s.IAPLoadingPanel = spinner;
    }

    void Trophy()
    {
        var top = Ui.Node("TrophyTop", trophy.transform, 0, 860).transform;
        Ui.Toggle("TrophyCloseButton", top, trophy, false, 420);
        Add<TrophyPanelControl>(trophy).levelPassedText = Ui.Text("TrophyStarsText", trophy.transform, "");
    }

    void Wheel()
    {
        var f = Add<FortuneWheelPanelControl>(wheel);
        var t = wheel.transform;
        f.FortuneWheel = Ui.Image("Wheel", t, 0, 200);
        f.CirclePanel = Ui.Node("WheelDots", f.FortuneWheel.transform);
        // Seven dot images under the wheel image.
        for (int i = 0; i < 7; i++) Ui.Image("Dot" + i, f.CirclePanel.transform);
        f.Tick = Ui.Image("Tick", t, 0, 600);
        // The normal tick is whatever sprite the new Tick image holds; the VIP tick is loaded
        // separately.
        f.NormalTick = f.Tick.sprite; f.VIPTick = Ui.Sprite("VIPTick");
        f.VIPStar = Ui.Image("VIPStar", t, 0, 700, false).gameObject;
        f.NormalDotColor = Color.white;
        f.coinPanel = Ui.Counter(Ui.Image("WheelCoins", t, 380, 860), "WheelCoin");
        f.SkipPanel = Ui.Text("WheelSkips", t, "0", -380, 860).gameObject;
        f.SpinButton = Ui.Button("SpinButton", t, f.OnSpinButtonPressed, 0, -400);
        f.SpinAgainButton = Ui.Button("SpinAgainButton", t, f.OnSpinAgainButtonPressed, 0, -400);
        f.NoThanksButton = Ui.Button("WheelNoThanksButton", t, f.OnNoThanksButtonPressed, 0, -600);
        // Zero scale renders nothing, so these three buttons and the gift panel below start
        // invisible; spin and spin-again share the same spot.
        foreach (var b in new[] { f.SpinButton, f.SpinAgainButton, f.NoThanksButton }) b.transform.localScale = Vector3.zero;
        f.GiftPanel = Ui.Panel("WheelGiftPanel", t, false);
        f.GiftPanel.transform.localScale = Vector3.zero;
        Ui.Text("WheelGiftText", f.GiftPanel.transform, "");
        Ui.Image("WheelGiftCoin", f.GiftPanel.transform);
        f.Coin = coin;
    }

    void Scratch()
    {
        var s = Add<ScratchCardPanelControl>(scratch);
        var m = s.SCM = Add<ScratchCardManager>(scratch);
        var t = scratch.transform;
        s.Panel = Ui.Node("ScratchContent", t);
        Ui.Text("ScratchTitle", s.Panel.transform, "SCRATCH 65% TO WIN", 0, 500);
        s.ScratchCard = Ui.Node("ScratchCards", s.Panel.transform);
        // The scratch surface is in the world: centred on the camera (screen centre), 4 x 2.5 units.
        var surface = new GameObject("ScratchSurface");
        surface.transform.SetParent(t, false);
        // The offset is the negative of the game canvas root's position (Screen.width / 2,
        // Screen.height / 2), e.g. (-540, -960) against (540, 960) on a 1080 x 1920 screen.
        surface.transform.localPosition = new Vector3(-Screen.width / 2f, -Screen.height / 2f, 0);
        surface.transform.localScale = new Vector3(4, 2.5f, 1);
        Add<SpriteRenderer>(surface).sprite = Ui.Sprite("ScratchSurface");
        Add<BoxCollider2D>(surface).isTrigger = true;
        var card = m.Card = Add<ScratchTheCard>(surface);
        // Passed true, unlike every other Ui.Asset call here.
        card.mask = Ui.Asset(new GameObject("ScratchMask", typeof(SpriteRenderer)), true);
        s.ScratchSurface = surface;
        var gift = Ui.Panel("ScratchGift", null);
        Ui.Text("Value", gift.transform, "");
        Ui.Image("CoinIcon", gift.transform);
        Ui.Image("SkipIcon", gift.transform);
        // The gift panel made with no parent serves as a template for the controller.
        s.GiftPanel = Ui.Asset(gift);
        s.GiftGivingPanel = Ui.Panel("ScratchGiftPanel", t, false);
        s.GiftGivingPanel.transform.localScale = Vector3.zero;
        Ui.Text("ScratchGiftText", s.GiftGivingPanel.transform, "");
        Ui.Image("ScratchGiftCoin", s.GiftGivingPanel.transform);
        // Coin counter on the right and skip count on the left of the top row, as on the wheel
        // panel.
        s.CoinPanel = Ui.Counter(Ui.Image("ScratchCoins", t, 380, 860), "ScratchCoin").gameObject;
        s.SkipPanel = Ui.Text("ScratchSkips", t, "0", -380, 860).gameObject;
        s.ScratchAgainButton = Ui.Button("ScratchAgainButton", t, s.OnScratchAgainButtonPressed, 0, -500, false);
        s.NothanksButton = Ui.Button("ScratchNoThanksButton", t, s.OnNoThanksButtonPressed, 0, -700);
        s.NothanksButton.transform.localScale = Vector3.zero;
        s.Coin = coin;
    }

    void Vip()
    {
        var v = Add<VIPPopUpPanelControl>(vip);
        var t = vip.transform;
        // The whole VIP popup starts at zero scale, so it stays invisible even while active.
        vip.transform.localScale = Vector3.zero;
        var top = Ui.Node("VIPTop", t, 0, 500).transform;
        v.VIPText = Ui.Text("VIPText", top, "VIP ACCESS").gameObject;
        v.WineGlass = Ui.Image("VIPWineGlass", top, -200).gameObject;
        v.Wheel = Ui.Image("VIPWheel", top, 200).gameObject;
        Ui.Node("VIPTopItems", t, 0, 200);
        var other = Ui.Node("VIPOtherItems", t, 0, 0).transform;
        v.BallPanel = Ui.Node("VIPBalls", other);
        // Three ball images at x -100, 0, 100.
        for (int i = 0; i < 3; i++) Ui.Image("VIPBall" + i, v.BallPanel.transform, -100 + 100 * i);
        // The object is named VIPTerms, the name DeviceSupportControl looks up in Build.
        Ui.Text("VIPTerms", t, "Subscription renews weekly unless cancelled.", 0, -700);
        v.StarParticle = Ui.Node("VIPStarParticle", t, 0, 0, false);
        Add<ParticleSystem>(v.StarParticle);
        v.StarParticlePositionGameObject = Ui.Node("VIPStarParticlePosition", t);
        v.VIPButton = Ui.Button("VIPSubscribeButton", t, v.OnVIPButtonPressed, 0, -400);
        // Subscribing also shows the loading panel, like the shop's pack buttons.
        v.VIPButton.onClick.AddPersistentListener<bool>(spinner.SetActive, true);
        v.CloseButton = Ui.Button("VIPCloseButton", t, v.OnCloseButtonPressed, 420, 860);
        v.IAPLoadingPanel = spinner;
    }

    void Gdpr(GDPRConsentManager g)
    {
        GameScenes.ConsentWindows(g);
        var st = settings.transform;
        // Both buttons go in the settings panel on the y -450 row: privacy at x -250 passing true,
        // reset at x 250.
        Ui.ButtonWith<bool>("PrivacyButton", st, g.OpenConsentSettingsButtonPressed, true, -250, -450);
        Ui.Button("ResetConsentButton", st, g.ResetConsent, 250, -450);
    }
}
