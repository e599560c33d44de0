/*
 * Exercises the rewarded-video offer on the level-complete panel and the prize wheel and scratch
 * card it opens, by driving frames, clicks and pointer input through the engine host. Results are
 * checked as changes in the saved coin and skip counts. Fixed rolls come from reseeding Unity's
 * Random, so a spin or a prize draw can be made to land on a chosen table entry.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEngine;

public class WheelAndScratchTests
{
    /// <summary>
    /// Read straight from PlayerPrefs, so tests compare before-and-after differences rather than
    /// absolute values, except where a fresh data folder makes the start zero.
    /// </summary>
    static int Coin => PlayerPrefs.GetInt("Coin");
    static int Skip => PlayerPrefs.GetInt("Skip");

    static RewardedVideoControl Offer() => GameCanvasControl.Instance.LevelCompletePanel.GetComponent<LevelCompletePanelControl>().RewardVideoButton.GetComponent<RewardedVideoControl>();

    // Seeds Random so that its next Range(1, 21) gives roll.
    static void SeedRoll(int roll)
    {
        // Tries seeds 0, 1, 2… and stops at the first whose Range(1, 21), which yields 1 to 20,
        // equals roll.
        for (int s = 0; ; s++)
        {
            Random.InitState(s);
            // Reinitialising with the same seed rewinds the generator, so the code under test
            // draws that same roll next.
            if (Random.Range(1, 21) == roll) { Random.InitState(s); return; }
        }
    }

    // The home scene with ads loaded, then the offer of the given type taken.
    static RewardedVideoControl Take(int type)
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        var offer = Offer();
        offer.type = type;
        offer.ChooseAndShowOption();
        EngineHost.RunSeconds(0.3f);
        return offer;
    }

    // Holds the pointer over cells from..to-1 of a 10 x 10 grid over the card (768 x 480 px at the screen centre), row by row from the top.
    static void Scratch(int from, int to)
    {
        for (int i = from - 1; i < to; i++)
        {
            // The first pass (i = from - 1) also uses cell from, with the button up, so the
            // pointer is placed over the first cell before it is pressed.
            int c = System.Math.Max(i, from);
            // Example: cell 23 is column 3, row 2, giving x = 156 + 76.8 * 3.5 = 424.8 and y =
            // 1200 - 48 * 2.5 = 1080; the grid spans x 156 to 924 and y 720 to 1200, centred on
            // (540, 960).
            EngineHost.SetPointer(156 + 76.8f * (c % 10 + 0.5f), 1200 - 48 * (c / 10 + 0.5f));
            EngineHost.SetButton(i >= from);
            EngineHost.Frame();
        }
        // One more frame with the last cell still held.
        EngineHost.Frame();
    }

    [Fact]
    public void PrizeWheelSpinsAgainByVideoAndClosesAfterSecondSpin()
    {
        var wheel = Take(0).FortuneWheelPanel.GetComponent<FortuneWheelPanelControl>();
        Assert.True(EngineHost.Click("SpinButton"));
        EngineHost.RunSeconds(6);
        int first = Coin + Skip;
        // More than 25 spin sound cues shows the wheel actually turned rather than paying at once.
        Assert.True(first > 0 && Count("[sound] SpinWheelSFX") > 25);
        Assert.Equal(Coin.ToString(), wheel.coinPanel.GetComponent<ShowCoin>().CoinText.text);
        EngineHost.RunSeconds(2);
        Assert.True(wheel.gameObject.activeSelf && wheel.SpinAgainButton.transform.localScale.x > 0.8f);
        EngineHost.Click("SpinAgainButton");
        EngineHost.RunSeconds(1);
        // After the spin-again video, only the spin button is shown; No Thanks is scaled to zero.
        Assert.True(wheel.SpinButton.transform.localScale.x > 0.8f && wheel.NoThanksButton.transform.localScale.x == 0);
        EngineHost.Click("SpinButton");
        EngineHost.RunSeconds(9);
        Assert.True(Coin + Skip > first);
        Assert.False(wheel.gameObject.activeSelf);
    }

    [Fact]
    public void WheelPrizeTableVipRollAndNoThanks()
    {
        var wheel = Take(0).FortuneWheelPanel.GetComponent<FortuneWheelPanelControl>();
        // Each tuple is (roll, VIP spin, coins won, skips won); roll 2 with VIP and roll 9 without
        // both pay 150 coins.
        foreach (var (roll, vip, coins, skips) in new[] { (1, false, 50, 0), (2, true, 150, 0), (3, false, 100, 0), (8, false, 0, 1),
            (9, false, 150, 0), (16, true, 200, 0), (17, false, 0, 2), (20, false, 250, 0) })
        {
            int c = Coin, s = Skip;
            wheel.VIPSPIN = vip;
            SeedRoll(roll);
            wheel.SpinFortuneWheel();
            EngineHost.RunSeconds(5.1f);
            // The roll is part of both tuples so a failure shows which roll paid wrongly.
            Assert.Equal((roll, coins, skips), (roll, Coin - c, Skip - s));
        }
        EngineHost.RunSeconds(2.5f);
        Assert.True(wheel.gameObject.activeSelf);
        EngineHost.Click("WheelNoThanksButton");
        EngineHost.RunSeconds(0.4f);
        Assert.False(wheel.gameObject.activeSelf);
    }

    [Fact]
    public void ScratchCardRevealsPaysAndOffersAnotherScratchByVideo()
    {
        var card = Take(2).ScratchCardPanel.GetComponent<ScratchCardPanelControl>();
        Assert.Equal(6, card.ScratchCard.transform.childCount);
        // 70 of the 100 cells, well past the reveal point.
        Scratch(0, 70);
        EngineHost.SetButton(false);
        EngineHost.RunSeconds(2);
        Assert.True(Coin + Skip > 0 && !card.ScratchSurface.activeSelf);
        EngineHost.RunSeconds(3.5f);
        // The surface returns, but it cannot be scratched until another scratch is taken.
        Assert.True(card.ScratchSurface.activeSelf && !card.permitScratch);
        Assert.True(EngineHost.Click("ScratchAgainButton"));
        EngineHost.RunSeconds(1);
        Assert.True(card.permitScratch && !card.ScratchAgainButton.gameObject.activeSelf);
        EngineHost.Click("ScratchNoThanksButton");
        EngineHost.RunSeconds(0.4f);
        Assert.False(card.gameObject.activeSelf);
    }

    [Fact]
    public void ScratchCardRevealsAt65PercentClosesAfterSecondAndPaysItsTable()
    {
        var card = Take(2).ScratchCardPanel.GetComponent<ScratchCardPanelControl>();
        // 64 cells is 64 percent; the surface must still be there two frames later.
        Scratch(0, 64);
        EngineHost.RunFrames(2);
        Assert.True(card.ScratchSurface.activeSelf);
        // Holding cell 64 alone brings the total to 65 percent and reveals the card.
        Scratch(64, 65);
        Assert.False(card.ScratchSurface.activeSelf);
        EngineHost.SetButton(false);
        EngineHost.RunSeconds(4.5f);
        Scratch(0, 70);
        // Without a new permit, a full scratch erases nothing.
        Assert.True(card.ScratchSurface.activeSelf && card.SCM.ErasePercent == 0);
        card.GiveAnotherScratch();
        Scratch(0, 70);
        EngineHost.SetButton(false);
        EngineHost.RunSeconds(2);
        Assert.True(card.gameObject.activeSelf);
        EngineHost.RunSeconds(2);
        Assert.False(card.gameObject.activeSelf);

        // The expected prize for each roll 1 to 20, as shown text plus " skip" when a cell's skip
        // icon is active.
        string[] table = { "100", "100", "1 skip", "150", "150", "150", "200", "200", "200", "200",
            "2 skip", "2 skip", "2 skip", "2 skip", "250", "250", "250", "300", "300", "3 skip" };
        for (int roll = 1; roll <= 20; roll++)
        {
            SeedRoll(roll);
            card.AssignPrize();
            var shown = card.ScratchCard.transform.Cast<Transform>()
                .Select(g => g.GetChild(0).GetComponent<UnityEngine.UI.Text>().text + (g.GetChild(2).gameObject.activeSelf ? " skip" : "")).ToArray();
            string prize = table[roll - 1];
            // The prize must appear exactly once among the first three cells and once among the
            // last three.
            Assert.True(shown.Take(3).Count(v => v == prize) == 1 && shown.Skip(3).Count(v => v == prize) == 1, roll + ": " + string.Join(",", shown));
            // Six cells with five distinct values means only the prize is repeated.
            Assert.Equal(5, shown.Distinct().Count());
            int c = Coin, s = Skip;
            card.GiveGift();
            Assert.Equal(prize, Coin > c ? (Coin - c).ToString() : (Skip - s) + " skip");
        }
    }

    [Fact]
    public void LevelCompleteOfferOpensPrizeWheel()
    {
        StartGame();
        EngineHost.Click("PlayButton");
        EngineHost.RunSeconds(1);
        // A tap at the screen centre, held about 0.1 s before release.
        Touch(540, 960);
        EngineHost.RunSeconds(0.1f);
        Release();
        EngineHost.RunSeconds(4);
        EngineHost.Click("SkipStarButton");
        EngineHost.RunSeconds(2);
        Assert.Contains("FREE  PRIZE", EngineHost.ScreenText());
        Assert.True(EngineHost.Click("RewardVideoButton"));
        EngineHost.RunSeconds(1);
        Assert.True(FortuneWheelPanelControl.Instance.gameObject.activeSelf);
        Assert.False(Offer().gameObject.activeSelf);
    }

    [Fact]
    public void OfferTypesGiveCoinsOrScratchCard()
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        // Opens the panel directly, without playing a level.
        GameCanvasControl.Instance.ShowLevelCompletePanel();
        var offer = Offer();
        var complete = LevelCompletePanelControl.Instance;
        offer.type = 1;
        // The type is set before activation so the next frame shows that type's label.
        offer.gameObject.SetActive(true);
        EngineHost.Frame();
        Assert.Contains("+150  COINS", EngineHost.ScreenText());
        EngineHost.Click("RewardVideoButton");
        EngineHost.RunSeconds(0.5f);
        // 150 from the empty starting save, with the gift panel open and the offer hidden.
        Assert.True(Coin == 150 && complete.GiftGivingPanel.activeSelf && !offer.gameObject.activeSelf);
        EngineHost.RunSeconds(2);
        Assert.Equal("150", complete.CoinButton.GetComponent<ShowCoin>().CoinText.text);

        offer.type = 2;
        offer.gameObject.SetActive(true);
        EngineHost.Frame();
        Assert.True(offer.ScratchCard.activeSelf && !offer.SpinAndCoinPanel.activeSelf);
        EngineHost.Click("RewardVideoButton");
        EngineHost.RunSeconds(0.5f);
        // Taking the scratch-card offer leaves the coins at 150.
        Assert.True(offer.ScratchCardPanel.activeSelf && !offer.FortuneWheelPanel.activeSelf && Coin == 150);
    }
}
