/*
 * Xunit tests for the home and settings panels, the VIP pop-up, the purchase spinners and the
 * tall-screen layout, run on the simulated engine. Most tests start the game with StartGame and
 * press buttons by name through Press. They then check PlayerPrefs, icon alpha, audio state, panel
 * activity, scale and position, and logged sounds and URLs. StartOn rebuilds the scenes at a
 * chosen screen size for the layout tests.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestEngine;

public class HomeAndSettingsTests
{
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// Reads the alpha of the button's first child image, which these tests expect to be 0.25 when
    /// the setting is off and 1 when it is on.
    /// </summary>
    static float Alpha(Button b) => b.transform.GetChild(0).GetComponent<Image>().color.a;

    /// <summary>
    /// Fails with the button's name if the click did not land. It then waits 0.35 seconds, so the
    /// press animation and its action are finished before the next step.
    /// </summary>
    static void Press(string button)
    {
        Assert.True(EngineHost.Click(button), button);
        EngineHost.RunSeconds(0.35f);
    }

    /// <summary>
    /// Sets the screen size before the scenes are registered and the first one loads, so that size
    /// is in place when the first scene starts; one frame then runs.
    /// </summary>
    static void StartOn(int width, int height)
    {
        Reset();
        EngineHost.SetScreen(width, height);
        GameScenes.Register();
        EngineHost.LoadFirstScene();
        EngineHost.Frame();
    }

    [Fact]
    public void SettingsToggleSoundOpensLinksAndGoesBack()
    {
        StartGame();
        Press("SettingsButton");
        var settings = SettingsPanelControl.Instance;
        Press("SoundButton");
        // A Sound pref of 1 means off: the icon dims to 0.25 and the effects source is muted.
        Assert.Equal((1, 0.25f, true), (Pref("Sound"), Alpha(settings.SoundButton), AudioManager.Instance.ASSFX.mute));
        Press("RateButton");
        Press("FacebookButton");
        Press("InstagramButton");
        Assert.True(Logged("[url] market://details?id=") && Logged("[url] https://facebook.com/") && Logged("[url] https://www.instagram.com/"));
        Press("SettingsBackButton");
        Assert.False(settings.gameObject.activeSelf);
    }

    [Fact]
    public void EachSettingFlipsItsPrefIconAndAudioAndSoundButtonClickRule()
    {
        StartGame();
        Press("SettingsButton");
        var settings = SettingsPanelControl.Instance;
        var audio = AudioManager.Instance;
        // Runs two passes, first switching all three settings off and then back on, so each pass
        // starts from the state the previous one left.
        foreach (bool off in new[] { true, false })
        {
            EngineHost.Log.Clear();
            EngineHost.Click("SoundButton");
            // Switching sound off still logs the sound button's own click, as ButtonSFX 0.
            Assert.True(off ? Logged("[sound] ButtonSFX 0") : !audio.ASSFX.mute);
            EngineHost.Click("MusicButton");
            settings.OnvibrationButtonPressed();
            EngineHost.RunSeconds(0.35f);
            int v = off ? 1 : 0;
            float a = off ? 0.25f : 1f;
            Assert.Equal((v, v, v), (Pref("Sound"), Pref("Music"), Pref("Vibration")));
            Assert.Equal((a, a, a), (Alpha(settings.SoundButton), Alpha(settings.MusicButton), Alpha(settings.vibrationButton)));
            Assert.Equal((off, !off, !off), (audio.ASSFX.mute, audio.ASMusic.isPlaying, audio.vibrationOn));
            // Closing and reopening the panel checks that the icons are rebuilt from the stored
            // prefs, not just kept from the last click.
            settings.gameObject.SetActive(false);
            Press("SettingsButton");
            Assert.Equal((a, a, a), (Alpha(settings.SoundButton), Alpha(settings.MusicButton), Alpha(settings.vibrationButton)));
        }
        EngineHost.Log.Clear();
        PlayerPrefs.SetInt("Sound", 1);
        // With the Sound pref at 1, a call with soundButton set is expected to log ButtonSFX 1 and
        // never ButtonSFX 0.
        audio.PlayButtonSFX(soundButton: true);
        Assert.True(Logged("[sound] ButtonSFX 1") && !Logged("ButtonSFX 0"));
    }

    [Fact]
    public void HomeButtonsOpenTheirPanelsBadgePlaysAndSubscriptionOpensVipSpin()
    {
        StartGame();
        var home = HomePanelControl.Instance;
        // The VIP badge starts at scale 1.75 and fully transparent, and has settled at 0.8 and
        // full opacity 0.8 seconds later.
        Assert.Equal((1.75f, 0f), (home.VIPBadge.transform.localScale.x, home.VIPBadge.color.a));
        EngineHost.RunSeconds(0.8f);
        Assert.Equal((0.8f, 1f), (home.VIPBadge.transform.localScale.x, home.VIPBadge.color.a));
        // Each pair is a home button and the panel it should open. The panel is closed again so
        // the next press starts from the home panel.
        foreach (var (button, panel) in new[] { ("StoreButton", home.StorePanel), ("SettingsButton", home.SettingPanel),
            ("CoinButton", home.shopPanel), ("LevelButton", GameCanvasControl.Instance.LevelPanel) })
        {
            Press(button);
            Assert.True(panel.activeSelf, button);
            panel.SetActive(false);
        }
        // About 2.7 seconds after the subscription badge animation starts, the fortune wheel is
        // expected to be open in VIP mode with its star shown.
        home.PlayVIPBadgeAnimationForSubscription();
        EngineHost.RunSeconds(2.7f);
        var wheel = home.FortuneWheelPanel.GetComponent<FortuneWheelPanelControl>();
        Assert.True(wheel.gameObject.activeSelf && wheel.VIPSPIN && wheel.VIPStar.activeSelf);
        Assert.True(Logged("[sound] BadgeSFX") && Logged("[sound] ConfettiSFX"));
        wheel.gameObject.SetActive(false);
        Press("PlayButton");
        EngineHost.Frame();
        // Play leads to the scene with build index 1.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void HomeButtonsIgnoredWhileLockedOrWhilePressAnimationRuns()
    {
        StartGame();
        var home = HomePanelControl.Instance;
        home.HomeButtonsLocked = true;
        Press("StoreButton");
        Assert.False(home.StorePanel.activeSelf || Logged("ButtonSFX"));
        home.HomeButtonsLocked = false;
        // Three clicks, but only two sounds are expected and both panels open. So the repeated
        // SettingsButton click, 0.1 seconds into its own press animation, is the one ignored,
        // while StoreButton still responds.
        EngineHost.Click("SettingsButton");
        EngineHost.RunSeconds(0.1f);
        EngineHost.Click("SettingsButton");
        EngineHost.Click("StoreButton");
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(2, Count("[sound] ButtonSFX"));
        Assert.True(home.SettingPanel.activeSelf && home.StorePanel.activeSelf);
    }

    [Fact]
    public void VipPopUpPopsInBlocksCloseThenClosesAndBadgesBounce()
    {
        StartGame();
        var icon = HomePanelControl.Instance.VIPBadge.transform.GetChild(0);
        float y = icon.localPosition.y, top = y;
        // 75 frames are enough to catch the top of the icon's bounce, which is expected 20 units
        // above where it starts.
        for (int i = 0; i < 75; i++)
        {
            EngineHost.Frame();
            top = Mathf.Max(top, icon.localPosition.y);
        }
        Assert.Equal(y + 20, top, 1);
        Press("VIPButton");
        var vip = VIPPopUpPanelControl.Instance;
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(1.05f, vip.transform.localScale.x, 2);
        Assert.True(vip.StarParticle.activeSelf);
        // This close comes about 0.65 seconds after the pop-up opened and is expected to be
        // ignored. The close after subscribing, about 2.85 seconds in, shuts the pop-up and leaves
        // its scale at 0.
        Press("VIPCloseButton");
        EngineHost.RunSeconds(0.5f);
        Assert.True(vip.gameObject.activeSelf);
        EngineHost.RunSeconds(1);
        Press("VIPSubscribeButton");
        Assert.True(vip.IAPLoadingPanel.activeSelf);
        Press("VIPCloseButton");
        Assert.False(vip.gameObject.activeSelf);
        Assert.Equal(0, vip.transform.localScale.x);

        var indicator = HomePanelControl.Instance.StoreButton.transform.GetChild(0);
        // With 1000 coins the store indicator shows and pulses above scale 1. Back at 0 coins,
        // within two frames it is hidden and reset to scale 0.9 with no rotation.
        PlayerPrefs.SetInt("Coin", 1000);
        EngineHost.RunSeconds(0.8f);
        Assert.True(indicator.gameObject.activeSelf && indicator.localScale.x > 1);
        PlayerPrefs.SetInt("Coin", 0);
        EngineHost.RunFrames(2);
        Assert.Equal((false, 0.9f, 0f), (indicator.gameObject.activeSelf, indicator.localScale.x, indicator.eulerAngles.z));
    }

    [Fact]
    public void PurchaseSpinnerClosesAfterEightSeconds()
    {
        StartGame();
        Press("CoinButton");
        Press("IAP1000Button");
        var spinner = IAPLoadingPanelControl.Instance;
        Assert.True(spinner.gameObject.activeSelf);
        // Press already waited 0.35, so 7.5 more is 7.85 seconds and the spinner is still open;
        // 0.2 more passes 8 seconds and closes it.
        EngineHost.RunSeconds(7.5f);
        Assert.True(spinner.gameObject.activeSelf);
        EngineHost.RunSeconds(0.2f);
        Assert.False(spinner.gameObject.activeSelf);
    }

    [Fact]
    public void SpinnerClosesAfterThreeSecondsOfflineInARowOnly()
    {
        StartGame();
        var spinner = HomePanelControl.Instance.IAPLoadingPanel;
        spinner.SetActive(true);
        // 2.9 seconds offline, then one online frame that restarts the count, then 2.9 more
        // offline keep the spinner open. Only 0.2 more, 3.1 seconds offline in a row, closes it.
        EngineHost.Reachability = NetworkReachability.NotReachable;
        EngineHost.RunSeconds(2.9f);
        EngineHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        EngineHost.Frame();
        EngineHost.Reachability = NetworkReachability.NotReachable;
        EngineHost.RunSeconds(2.9f);
        Assert.True(spinner.activeSelf);
        EngineHost.RunSeconds(0.2f);
        Assert.False(spinner.activeSelf);
        // Offline time from before the spinner was reopened does not carry over, so 2.9 seconds
        // keep it open.
        spinner.SetActive(true);
        EngineHost.RunSeconds(2.9f);
        Assert.True(spinner.activeSelf);
    }

    [Fact]
    public void TallScreenMovesAndScalesThePanels()
    {
        // 2340 / 1080 is about 2.17, which is above 1.9, so the device counts as long.
        StartOn(1080, 2340);
        var d = DeviceSupportControl.Instance;
        Assert.True(d.LongDevice);
        foreach (var panel in d.ToPanels)
            Assert.Equal(new Vector3(0, -120, 0), panel.transform.localPosition);
        Assert.Equal((0.9f, 0.8f, 0.8f, 0.9f), (d.ShopPanel.transform.localScale.x, d.FortuneWheelPanel.transform.localScale.x,
            d.scratchPanel.transform.localScale.x, d.remainingBallPanel.transform.localScale.x));
        Assert.Equal(Vector2.zero, d.remainingBallPanel.GetComponent<GridLayoutGroup>().spacing);
        Assert.Equal((-380f, -120f, -75f), (d.VIPTopPanel.transform.localPosition.y, d.VIPBadge.transform.localPosition.y, d.GDPRAlertBox.transform.localPosition.y));
    }

    [Fact]
    public void OnlyRatiosAboveOnePointNineMoveThePanels()
    {
        // 2052 / 1080 is exactly 1.9 and stays normal, 2053 / 1080 is just above and counts as
        // long, and 1920 / 1080 (1.78) is normal. So only a ratio strictly greater than 1.9 moves
        // the first panel from y 860 to -120 and scales the shop to 0.9.
        foreach (var (height, tall) in new[] { (2052, false), (2053, true), (1920, false) })
        {
            StartOn(1080, height);
            var d = DeviceSupportControl.Instance;
            Assert.Equal((height, tall), (height, d.LongDevice));
            Assert.Equal((height, tall ? -120f : 860f, tall ? 0.9f : 1f), (height, d.ToPanels[0].transform.localPosition.y, d.ShopPanel.transform.localScale.x));
        }
    }
}
