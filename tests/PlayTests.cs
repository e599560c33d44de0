/*
 * Plays levels through simulated touches and game time, checking dragging and releasing the ball,
 * failing and retrying, finishing with stars, coin payouts, unlocking the next level, interstitial
 * timing and skipping. Play waits out the home screen and writes the current level just before
 * pressing play. Finish instead reloads the level in place and marks stars taken directly, so an
 * end result comes without physics. Results are read back from PlayerPrefs, the Level_json_manager
 * singleton and the engine log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestEngine;

public class PlayTests
{
    /// <summary>
    /// Waits 1.2 seconds for the home screen, then saves the level number right before pressing
    /// play, which the build-index checks in the tests expect to be the level loaded.
    /// </summary>
    internal static void Play(int level)
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        PlayerPrefs.SetInt("CurrentLevel", level);
        EngineHost.Click("PlayButton");
        EngineHost.RunSeconds(0.5f);
    }

    static GameObject[] Balls() => GameObject.FindGameObjectsWithTag("Ball");

    // Ends a freshly loaded level with the given number of stars taken, as the level does.
    static void Finish(int level, int stars)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        GameCanvasControl.Instance.ReloadLevel(false);
        // One frame lets the reloaded level create its stars before they are found by tag.
        EngineHost.Frame();
        // Take stops at the stars present, so asking for more than the level has marks them all.
        foreach (var star in GameObject.FindGameObjectsWithTag("Star").Take(stars))
            star.GetComponent<StarControl>().taken = true;
        GameManager.Instance.CheckGameOver();
        // Two seconds cover the end-of-level wait so the complete panel and its payouts are in
        // place before the caller checks.
        EngineHost.RunSeconds(2);
    }

    [Fact]
    public void PlayALevel()
    {
        Play(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        var ball = Balls().Single();
        Touch(540, 960);
        MoveTo(640, 960);
        // Moving the held touch 100 pixels right puts the ball at x 0.78 in world units; moving
        // back before release returns it.
        Assert.Equal(0.78f, ball.transform.position.x, 2);
        MoveTo(540, 960);
        Release();
        Assert.False(ball.GetComponent<Rigidbody2D>().isKinematic);
        var walls = GameObject.FindGameObjectsWithTag("Wall").Select(w => w.transform.position.x).ToArray();
        Assert.Equal(2, walls.Length);
        // The two walls sit mirrored around x 0, so their positions sum to zero and the right one
        // is at 3.5475.
        Assert.Equal(0, walls.Sum(), 3);
        Assert.Equal(3.5475, walls.Max(), 0.001);
        EngineHost.RunSeconds(4);
        Assert.True(GameManager.Instance.LevelOver);
        Assert.Equal(2, GameCanvasControl.Instance.currentStarCount);
        Assert.Contains("LevelCompletePanel", EngineHost.ScreenText());
        Assert.True(Logged("[sound] BallPlatfromSFX") && Logged("[haptic] ImpactLight"));
    }

    [Fact]
    public void AFailedLevelCountsARetryAndReloads()
    {
        Play(1);
        for (int retry = 1; retry <= 2; retry++)
        {
            var level = LevelControl.Instance;
            Touch(540, 960);
            MoveTo(1000, 800);
            Release();
            EngineHost.RunSeconds(5);
            Assert.Equal(retry, GameManager.Instance.currentLevelRetryNumber);
            Assert.Equal(retry, Count("Fail:Level:1"));
            // The fail reloads the scene, so the LevelControl captured before it has been
            // destroyed and Unity's bool conversion reports it false; the new instance starts with
            // no ball dropped.
            Assert.False(level);
            Assert.False(GameManager.Instance.LevelOver);
            Assert.Equal(0, LevelControl.Instance.ballDropped);
        }
        EngineHost.RunSeconds(0.5f);
        Assert.Contains("TRY SKIP", EngineHost.ScreenText());
    }

    [Fact]
    public void BallStaysOnScreenNextFollowsAndTheLevelEndsFourSecondsAfterTheLast()
    {
        Play(3);
        var first = Balls().Single();
        Touch(540, 960);
        MoveTo(1080, 960);
        // Dragging to either screen edge stops the ball at x ±2.5875, which keeps it on screen.
        Assert.Equal(2.5875f, first.transform.position.x, 3);
        MoveTo(0, 960);
        Assert.Equal(-2.5875f, first.transform.position.x, 3);
        Release();
        // The next ball must appear between 0.46 and 0.52 seconds after release.
        EngineHost.RunSeconds(0.46f);
        Assert.Single(Balls());
        EngineHost.RunSeconds(0.06f);
        Assert.Equal(2, Balls().Length);
        Touch(540, 960);
        Release();
        // The fail is logged between 3.9 and 4.1 seconds after the last ball is released.
        EngineHost.RunSeconds(3.9f);
        Assert.False(Logged("Fail:Level:3"));
        EngineHost.RunSeconds(0.2f);
        Assert.True(Logged("Fail:Level:3"));
    }

    [Fact]
    public void LevelCompletePaysNewStarsAndOpensTheNextLevel()
    {
        // The config sets a 10-second interstitial delay, so the first Next shows no ad; by the
        // second Next more game time has run and exactly one ad shows.
        StartGame("{\"int_ad_delay\": 10}");
        EngineHost.RunSeconds(1.2f);
        Finish(1, 2);
        EngineHost.Click("SkipStarButton");
        EngineHost.RunSeconds(2);
        string screen = EngineHost.ScreenText();
        Assert.Contains("LEVEL 1", screen);
        Assert.Contains("LEVEL COMPLETE", screen);
        Assert.Contains("20", screen);
        // Two stars on a first finish pay 10 coins each, 20 in all.
        Assert.Equal(20, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(1, Level_json_manager.Instance.GetLevelProgressStatus(2));
        Assert.True(Logged("level_complete Level 1") || Logged("Complete:Level:1"));
        EngineHost.Click("RetryButton");
        EngineHost.RunSeconds(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("GamePlayPanel", EngineHost.ScreenText());
        Finish(1, 3);
        // Replaying with three stars pays only for the one new star: 20 + 10 = 30.
        Assert.Equal(30, PlayerPrefs.GetInt("Coin"));
        EngineHost.Click("NextButton");
        EngineHost.RunSeconds(1);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("GamePlayPanel", EngineHost.ScreenText());
        Assert.False(Logged("ShowInterstitialAd"));
        EngineHost.RunSeconds(2);
        Finish(2, 1);
        EngineHost.Click("NextButton");
        EngineHost.RunSeconds(1);
        Assert.Equal(1, Count("ShowInterstitialAd"));
    }

    [Fact]
    public void LevelCompleteRules()
    {
        StartGame();
        EngineHost.RunSeconds(1.2f);
        Finish(7, 1);
        Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(8, PlayerPrefs.GetInt("CurrentLevel"));
        // Repeating level 7 with the same single star pays nothing.
        Finish(7, 1);
        Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
        // Each tuple is a level finished with three stars, the type the rewarded-video button
        // should take and whether a review prompt is recorded for that level.
        foreach (var (level, type, review) in new[] { (7, 0, false), (16, 2, false), (20, 1, true), (26, 2, false), (30, 1, false), (35, 1, true), (50, 1, true) })
        {
            Finish(level, 3);
            Assert.Equal(type, LevelCompletePanelControl.Instance.RewardVideoButton.GetComponent<RewardedVideoControl>().type);
            Assert.Equal(review, PlayerPrefs.GetInt("ReviewShown" + level) == 1);
            Assert.Equal(level + 1, PlayerPrefs.GetInt("CurrentLevel"));
        }
        Assert.Equal(3, Level_json_manager.Instance.GetLevelStarTaken(7));
        // Level 7's replay adds two new stars (20 coins) to its first 10, and the six other levels
        // pay 30 each: 10 + 20 + 180 = 210.
        Assert.Equal(30 + 6 * 30, PlayerPrefs.GetInt("Coin"));
        // Three levels record a review, yet the dialog is expected only once.
        Assert.Equal(1, Count("[dialog] Enjoying"));
        // Finishing level 310, the last one, wraps the current level back to 1.
        Finish(310, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.True(Logged("All Level Completed"));
    }

    [Fact]
    public void SkipALevelByRewardedVideo()
    {
        Play(1);
        // GameObject.Find converts to false when nothing is found, so this asserts the video icon
        // is shown when no skip is saved.
        Assert.True(GameObject.Find("SkipVideoIcon"));
        EngineHost.Click("SkipButton");
        EngineHost.RunSeconds(3);
        Assert.True(Logged("ShowRewardedVideo"));
        Assert.Contains("LEVEL SKIPPED", EngineHost.ScreenText());
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(1, Level_json_manager.Instance.GetLevelProgressStatus(2));
        Assert.True(Logged("Level 1 Skipped"));
    }

    [Fact]
    public void SkipSpendsASavedSkipAndWithoutOneNeedsAVideo()
    {
        StartGame();
        // Ad requests fail here, so the second skip, with no saved skip left, shows the
        // no-internet message, leaves the level running and shows no video.
        MoPubAndroid.FailRequests = true;
        PlayerPrefs.SetInt("Skip", 1);
        EngineHost.Click("PlayButton");
        EngineHost.RunSeconds(1);
        Assert.Contains("1", GameObject.Find("SkipCountText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(GameObject.Find("SkipVideoIcon"));
        EngineHost.Click("SkipButton");
        EngineHost.RunSeconds(2);
        Assert.Equal(0, PlayerPrefs.GetInt("Skip"));
        Assert.Contains("LEVEL SKIPPED", EngineHost.ScreenText());
        EngineHost.Click("NextButton");
        EngineHost.RunSeconds(1);
        Assert.True(GameObject.Find("SkipVideoIcon"));
        EngineHost.Click("SkipButton");
        EngineHost.Frame();
        Assert.Contains("No Internet", EngineHost.ScreenText());
        Assert.False(GameManager.Instance.LevelOver);
        Assert.False(Logged("ShowRewardedVideo"));
    }
}
