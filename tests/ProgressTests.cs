/*
 * Tests Level_json_manager, the level-progress store: how it builds Level_Info.json in the
 * persistent data path from saved stars or from an existing file, keeps it across loads, and
 * answers counting queries. Progress builds a bare scene with a GameManager and the manager and
 * returns the manager; WriteLevels writes a file first so loading from disk can be checked. Other
 * tests check that the singletons made at start outlive a reload of scene 0, and that LevelDealer
 * changes scenes on a timer or by name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestEngine;

public class ProgressTests
{
    /// <summary>
    /// The manager is captured inside the scene builder and returned to the caller.
    /// </summary>
    static Level_json_manager Progress()
    {
        Level_json_manager m = null;
        Scene(() =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            m = new GameObject("Level_json_manager").AddComponent<Level_json_manager>();
        });
        return m;
    }

    /// <summary>
    /// status and stars map each 1-based level number to its saved values; names are "L" plus the
    /// number.
    /// </summary>
    static void WriteLevels(string dir, int count, System.Func<int, int> status, System.Func<int, int> stars)
    {
        var data = new MainObjectData_JsonUtility
        {
            Level_Info = Enumerable.Range(1, count).Select(i => new InnerObjectData_JsonUtility
            { Level_Name = "L" + i, Level_Progress_Status = status(i), Level_Star_Number = stars(i) }).ToArray()
        };
        File.WriteAllText(Path.Combine(dir, "Level_Info.json"), JsonUtility.ToJson(data));
    }

    static int[] Status(Level_json_manager m, params int[] levels) => levels.Select(m.GetLevelProgressStatus).ToArray();

    [Fact]
    public void StartMakesTheManagersThatSurviveSceneLoads()
    {
        StartGame();
        EngineHost.RunSeconds(1.5f);
        // These objects are compared by reference after scene 0 loads again, and only one
        // HomePanel may appear, so none was made twice.
        var kept = new Object[] { AudioManager.Instance, ThemeManager.Instance, Level_json_manager.Instance, GameManager.Instance,
            GameCanvasControl.Instance, Singleton<AdController>.Instance, SDKManager.Instance, DeviceSupportControl.Instance, ControllerScript.Instance };
        Assert.All(kept, o => Assert.True(o));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Level_Info.json")));
        Assert.True(ThemeManager.Instance.BallSprite.All(s => s != null) && GameObject.Find("Background(Clone)"));
        foreach (var line in new[] { "[sound] BGMusic", "InitializeSdk", "FB.Init", "GameAnalytics.Initialize", "Tenjin(TENJIN_GOOGLE_API_KEY) Connect", "[config] fetch" })
            Assert.True(Logged(line), line);
        EngineHost.Click("PlayButton");
        EngineHost.RunFrames(2);
        SceneManager.LoadScene(0);
        EngineHost.RunFrames(2);
        Assert.Equal(kept, new Object[] { AudioManager.Instance, ThemeManager.Instance, Level_json_manager.Instance, GameManager.Instance,
            GameCanvasControl.Instance, Singleton<AdController>.Instance, SDKManager.Instance, DeviceSupportControl.Instance, ControllerScript.Instance });
        Assert.All(kept, o => Assert.True(o));
        string screen = EngineHost.ScreenText();
        Assert.Equal(1, screen.Split('\n').Count(l => l.Trim() == "HomePanel"));
    }

    [Fact]
    public void ProgressFileIsBuiltFromSavedStarsAndKept()
    {
        Reset();
        // Level 1 saved with 3 stars opens levels 1 and 2 while 3 stays shut.
        PlayerPrefs.SetInt("Level1", 3);
        var m = Progress();
        Assert.Equal(new[] { 1, 1, 0 }, Status(m, 1, 2, 3));
        Assert.Equal(3, m.GetLevelStarTaken(1));
        m.SetLevelStarTaken(2, 2);
        m.SetLevelProgressStatus(3, 1);
        EngineHost.Frame();
        // After a frame the totals read 3 + 2 = 5 stars and levels 1 to 3 open.
        Assert.Equal(5, m.numberOfStars);
        Assert.Equal(3, m.numberOfUnlockedLevels);

        // The second load still sees level 3 open and the stars set above, so the changes were
        // written to the file, which holds 310 levels.
        EngineHost.Reset();
        m = Progress();
        Assert.Equal(new[] { 1, 1, 1, 0 }, Status(m, 1, 2, 3, 4));
        Assert.Equal(new[] { 3, 2, 0 }, new[] { 1, 2, 3 }.Select(m.GetLevelStarTaken));
        Assert.Equal(310, m.mainObject.Level_Info.Length);
    }

    [Fact]
    public void ProgressRules()
    {
        Reset();
        PlayerPrefs.SetInt("Level1", 3);
        PlayerPrefs.SetInt("Level3", 2);
        var m = Progress();
        // Expected: levels 1 to 3 open and 4 and 5 shut; two levels count as passed, one of them
        // in 2 to 10.
        Assert.Equal(new[] { 1, 1, 1, 0, 0 }, Status(m, 1, 2, 3, 4, 5));
        Assert.Equal(2, m.GetNumberOfLevelPassed());
        Assert.Equal(1, m.GetNumberOfLevelPassedRange(2, 10));
        // Star ranges include both ends: 1 to 3 gives 3 + 0 + 2 = 5, 2 to 3 gives 2, and the
        // reversed range 3 to 1 gives 0.
        Assert.Equal(5, m.GetNumberOfStarsRange(1, 3));
        Assert.Equal(2, m.GetNumberOfStarsRange(2, 3));
        Assert.Equal(0, m.GetNumberOfStarsRange(3, 1));
        Assert.Equal(5, m.GetTotalNumberOfStars());
        m.ResetAllLevels();
        Assert.Equal(0, m.GetTotalNumberOfStars() + m.GetNumberOfLevelUnlocked());
        Assert.Equal(310, m.mainObject.Level_Info.Length);
        m.unlockAllLevels();
        Assert.Equal(310, m.GetNumberOfLevelUnlocked());

        string dir = Reset();
        // A 300-level file is grown to 310: level 1 saved shut reads back open, saved statuses are
        // kept, and of the ten added levels only 301 opens.
        WriteLevels(dir, 300, i => i == 1 ? 0 : 1, i => i == 5 ? 2 : 0);
        m = Progress();
        Assert.Equal(310, m.mainObject.Level_Info.Length);
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, Status(m, 1, 5, 300, 301, 302, 310));
        Assert.Equal(2, m.GetTotalNumberOfStars());
        Assert.Equal("L310", m.mainObject.Level_Info[309].Level_Name);

        dir = Reset();
        // An all-shut file still gets level 1 opened, and the change is written back to disk.
        WriteLevels(dir, 310, i => 0, i => 0);
        m = Progress();
        Assert.Equal(new[] { 1, 0, 0 }, Status(m, 1, 2, 301));
        Assert.Contains("\"Level_Progress_Status\":1", File.ReadAllText(Path.Combine(dir, "Level_Info.json")));
    }

    [Fact]
    public void TrophyPanelShowsStarsOfAllLevels()
    {
        StartGame();
        Level_json_manager.Instance.SetLevelStarTaken(1, 3);
        EngineHost.Click("TrophyButton");
        EngineHost.Frame();
        // 930 is 310 levels times three stars.
        Assert.Contains("3/930", EngineHost.ScreenText());
        Level_json_manager.Instance.SetLevelStarTaken(2, 2);
        EngineHost.RunFrames(2);
        Assert.Contains("5/930", EngineHost.ScreenText());
        EngineHost.Click("TrophyCloseButton");
        Assert.DoesNotContain("TrophyPanel", EngineHost.ScreenText());
    }

    [Fact]
    public void LevelDealerLoadsTheNextSceneAfterItsDelayOrByName()
    {
        Reset();
        LevelDealer dealer = null;
        // The first dealer waits 1 second, so the build index changes between 0.9 and 1.1 seconds;
        // the second waits 5, so loading by name happens before its timer.
        Scene(() => (dealer = new GameObject("Dealer").AddComponent<LevelDealer>()).loadSceneTimeAfter = 1);
        EngineHost.RegisterScene("Second", () => new GameObject("Dealer").AddComponent<LevelDealer>().loadSceneTimeAfter = 5);
        EngineHost.RegisterScene("Third", () => { });
        EngineHost.RunSeconds(0.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Object.FindObjectOfType<LevelDealer>().LoadNextLevelByName("Third");
        EngineHost.Frame();
        Assert.Equal("Third", SceneManager.GetActiveScene().name);
    }
}
