/*
 * Drives the level-select screens by pressing buttons by name and reading the screen text back, to
 * check which level sets and levels appear, which are locked and what each set's button shows. The
 * first test goes from the home screen into set 1 and opens level 1. The second seeds progress
 * through the Level_json_manager singleton before opening the menu. It then checks set 2's range,
 * stars and lock, and each level button's children.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestEngine;

public class LevelSelectTests
{
    /// <summary>
    /// Fails with the button name as the message when nothing is clicked, then runs half a second
    /// of game time so the panel change finishes before the next check.
    /// </summary>
    static void Press(string button, float seconds = 0.5f)
    {
        Assert.True(EngineHost.Click(button), button);
        EngineHost.RunSeconds(seconds);
    }

    [Fact]
    public void ChooseAnOpenLevelFromItsSet()
    {
        StartGame();
        Press("LevelButton");
        string screen = EngineHost.ScreenText();
        Assert.Contains("[LevelSet31]", screen);
        Assert.Contains("[ComingSoonButton]", screen);
        Press("LevelSet1");
        screen = EngineHost.ScreenText();
        Assert.Contains("SmallButtonPanel", screen);
        // Set 1 must list exactly levels 1 to 10 and no level 11.
        Assert.All(Enumerable.Range(1, 10), n => Assert.Contains("[Level" + n + "]", screen));
        Assert.DoesNotContain("[Level11]", screen);
        // Level 2 is not open on a fresh start, so its click is expected to be refused.
        Assert.False(EngineHost.Click("Level2"));
        Press("Level1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("GamePlayPanel", EngineHost.ScreenText());
    }

    [Fact]
    public void LevelSetsShowRangeStarsAndLockUntilEnoughLevelsAreOpen()
    {
        StartGame();
        var json = Level_json_manager.Instance;
        for (int i = 2; i <= 10; i++)
            json.SetLevelProgressStatus(i, 1);
        // Stars in levels 11 and 20 fall in set 2 and sum to 2 + 3 = 5 of a possible 30 (ten
        // levels times three); the star in level 21 belongs to set 3 and must not be counted.
        json.SetLevelStarTaken(11, 2);
        json.SetLevelStarTaken(20, 3);
        json.SetLevelStarTaken(21, 1);
        Press("LevelButton");
        var set = GameObject.Find("LevelSet2").GetComponent<LevelSetButtonControl>();
        Assert.Equal("11 - 20", set.levelRangeText.text);
        Assert.Equal("5/30", set.starCollectedText.text);
        Assert.True(set.LevelSetLock && set.Lock.gameObject.activeSelf);
        Press("LevelSet2");
        Assert.Contains("Complete previous levels", EngineHost.ScreenText());
        Assert.DoesNotContain("SmallButtonPanel", EngineHost.ScreenText());
        Press("Ok");
        Press("ComingSoonButton");
        Assert.Contains("Coming soon", EngineHost.ScreenText());
        Press("Ok");

        // Opening level 11, the first of set 2, unlocks the set once a frame has refreshed the
        // buttons, while set 3 stays locked.
        json.SetLevelProgressStatus(11, 1);
        EngineHost.Frame();
        Assert.False(set.LevelSetLock || set.Lock.gameObject.activeSelf);
        Assert.True(GameObject.Find("LevelSet3").GetComponent<LevelSetButtonControl>().LevelSetLock);
        Press("LevelSet2");
        Assert.DoesNotContain("NativeDialog", EngineHost.ScreenText());
        var first = GameObject.Find("Level11").transform;
        Assert.Equal("11", first.GetChild(0).GetComponent<Text>().text);
        // Level 11 holds two stars, so the first two of its three star images are active; child 3
        // is the lock image, hidden on the open level 11 and shown on level 12.
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => first.GetChild(2).GetChild(i).gameObject.activeSelf));
        Assert.False(first.GetChild(3).gameObject.activeSelf);
        Assert.True(GameObject.Find("Level12").transform.GetChild(3).gameObject.activeSelf);
        Assert.True(EngineHost.Click("Level11"));
        Assert.False(EngineHost.Click("Level12"));
    }
}
