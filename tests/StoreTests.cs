/*
 * Exercises the home store, the coin shop and the can-buy badge on the home store button, with
 * coins and ownership read from PlayerPrefs. StartWith saves a balance before the first scene
 * loads so every counter starts from it; Press requires the button to exist, then runs 0.35
 * seconds for the panel to respond. Each item has a current-choice key, Theme or WineGlassColor,
 * and a per-item owned flag such as Theme1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEngine;

public class StoreTests
{
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    static string Shown(Component counter) => counter.GetComponent<ShowCoin>().CoinText.text;

    // The example's game with the given coins saved before the home scene loads.
    static void StartWith(int coins)
    {
        Reset();
        PlayerPrefs.SetInt("Coin", coins);
        GameScenes.Register();
        EngineHost.LoadFirstScene();
        EngineHost.Frame();
    }

    static void Press(string button)
    {
        Assert.True(EngineHost.Click(button), button);
        EngineHost.RunSeconds(0.35f);
    }

    static void OpenStore(int coins)
    {
        StartWith(coins);
        Press("StoreButton");
    }

    [Fact]
    public void CoinCountersShowAtOnceAndCountUpAsCoinsFlyIn()
    {
        StartWith(500);
        Assert.Equal("500", Shown(HomePanelControl.Instance.CoinButtton));
        Press("StoreButton");
        var counter = StorePanelControl.Instance.CoinButton;
        Assert.Equal("500", Shown(counter));
        Press("StoreCoinButton");
        ShopPanelControl.Instance.GiveCoinsOnInAppPurchase(1000);
        var seen = new HashSet<string>();
        // Coins fly in over frames: across 80 sampled frames at least one value lies between 500
        // and 1500, the last reads 1500, and six grab sounds play.
        for (int i = 0; i < 80; i++)
        {
            seen.Add(Shown(counter));
            EngineHost.Frame();
        }
        Assert.Equal("1500", Shown(counter));
        Assert.Contains(seen, s => s != "500" && s != "1500");
        Assert.Equal(6, Count("[sound] CoinGrabSFX"));
    }

    [Fact]
    public void ShopGivesVideoCoinsOpensPacksAndVipAccess()
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        Press("CoinButton");
        var shop = ShopPanelControl.Instance;
        Assert.True(shop.gameObject.activeSelf && !shop.VIPAccessButton.gameObject.activeSelf);
        Press("Coins100Button");
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(100, Pref("Coin"));
        // Pressing an IAP pack only shows the loading panel; coins change when the purchase
        // callback is called directly.
        Press("IAP1000Button");
        Assert.True(shop.IAPLoadingPanel.activeSelf);
        Assert.Equal(100, Pref("Coin"));
        shop.GiveCoinsOnInAppPurchase(1000);
        Assert.Equal(1100, Pref("Coin"));
        Press("ShopCloseButton");
        Assert.False(shop.gameObject.activeSelf);
        Assert.Equal("1100", Shown(HomePanelControl.Instance.CoinButtton));
        Press("CoinButton");
        shop.OnVIPAccessButtonPressed();
        EngineHost.RunSeconds(1);
        Assert.True(shop.VIPPopUpPanel.activeSelf && !shop.gameObject.activeSelf);
    }

    [Fact]
    public void StoreBuysThemeAndGlassAndTheGameFollows()
    {
        OpenStore(3600);
        var tm = ThemeManager.Instance;
        Press("Theme1");
        // Theme 1 costs 2500, leaving 3600 - 2500 = 1100, and becomes both owned and current.
        Assert.Equal((1100, 1, 1), (Pref("Coin"), Pref("Theme"), Pref("Theme1")));
        Assert.Equal(tm.BackGroundSprite[1], tm.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(tm.BackGroundSprite[1], StorePanelControl.Instance.GetComponent<Image>().sprite);
        Assert.Equal("1100", Shown(StorePanelControl.Instance.CoinButton));
        Press("Glass1");
        EngineHost.Frame();
        // Glass 1 costs 1000, leaving 1100 - 1000 = 100.
        Assert.Equal((100, 1, 1), (Pref("Coin"), Pref("WineGlassColor"), Pref("WineGlassColor1")));
        Assert.Equal(tm.wineColor[1], tm.WineMaterial.color);
        Assert.Equal(tm.wineGlassColor[1], GameObject.Find("HomeGlass").GetComponent<SpriteRenderer>().color);
        var glass1 = GameObject.Find("Glass1").GetComponent<WineColorButtonControl>();
        Assert.True(glass1.SelectIndicator.gameObject.activeSelf && glass1.usingText.text == "USING");
        Press("StoreBackButton");
        Assert.False(StorePanelControl.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void ThemesAndGlassesBuyAtExactPriceOwnedAndVipSelectFreeTooFewOpenShop()
    {
        OpenStore(2499);
        // Each item is tried one coin short, which opens the shop and changes nothing, then at
        // exact price, which spends every coin; switching to item 0 and back is free once owned.
        foreach (var (item, price) in new[] { ("Theme1", 2500), ("Glass1", 1000) })
        {
            string key = item.StartsWith("Theme") ? "Theme" : "WineGlassColor";
            PlayerPrefs.SetInt("Coin", price - 1);
            Press(item);
            Assert.True(ShopPanelControl.Instance.gameObject.activeSelf, item);
            Assert.Equal((price - 1, 0, 0), (Pref("Coin"), Pref(key), Pref(key + "1")));
            Press("ShopCloseButton");
            PlayerPrefs.SetInt("Coin", price);
            Press(item);
            Assert.Equal((0, 1, 1), (Pref("Coin"), Pref(key), Pref(key + "1")));
            Press(item.Replace('1', '0'));
            Assert.Equal((0, 0), (Pref("Coin"), Pref(key)));
            Press(item);
            Assert.Equal((0, 1), (Pref("Coin"), Pref(key)));
            Assert.False(ShopPanelControl.Instance.gameObject.activeSelf);
        }
        // Glass 11 is selected for free without being marked owned, and shows its straw.
        Press("Glass11");
        var vip = GameObject.Find("Glass11").GetComponent<WineColorButtonControl>();
        Assert.Equal((0, 11, 0), (Pref("Coin"), Pref("WineGlassColor"), Pref("WineGlassColor11")));
        Assert.True(vip.straw.activeSelf && vip.SelectIndicator.gameObject.activeSelf);
        Assert.Equal(ThemeManager.Instance.wineColor[11], ThemeManager.Instance.WineMaterial.color);
    }

    [Fact]
    public void CanBuyBadgesFollowCoinsPricesAndOwnership()
    {
        StartGame();
        var tm = ThemeManager.Instance;
        var badge = HomePanelControl.Instance.StoreButton.transform.GetChild(0).gameObject;
        // Tuples are coins, glasses owned, and the expected glass and theme badges: 1000 buys a
        // glass and 2500 a theme; owning glasses 1 to 11 leaves no glass to buy, and 12 also marks
        // every theme owned. The home badge shows when either can be bought.
        foreach (var (coins, owned, wine, theme) in new[] { (999, 0, false, false), (1000, 0, true, false), (2499, 0, true, false),
            (2500, 0, true, true), (5000, 11, false, true), (5000, 12, false, false) })
        {
            PlayerPrefs.SetInt("Coin", coins);
            for (int i = 1; i < 12; i++) PlayerPrefs.SetInt("WineGlassColor" + i, i <= owned ? 1 : 0);
            for (int i = 1; i < 6; i++) PlayerPrefs.SetInt("Theme" + i, owned == 12 ? 1 : 0);
            EngineHost.RunFrames(2);
            Assert.Equal((coins, owned, wine, theme, wine || theme), (coins, owned, tm.WineCanBeBought, tm.ThemeCanBeBought, badge.activeSelf));
        }
    }
}
