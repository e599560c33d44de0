/*
 * A persistent single instance that reports level progress to both GameAnalytics and Unity
 * Analytics, so each level event is sent twice. Start, complete and fail go to GameAnalytics as
 * progression events under "Level" with the number, and to Unity Analytics as the matching level
 * event named like "Level 5".
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;

public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        DontDestroyOnLoad(gameObject);
    }

    public void levelStartEvent(int levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level", levelNumber.ToString());
        AnalyticsEvent.LevelStart("Level " + levelNumber.ToString());
    }

    public void levelCompleteEvent(int levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", levelNumber.ToString());
        AnalyticsEvent.LevelComplete("Level " + levelNumber.ToString());
    }

    public void levelFailedEvent(int levelNumber)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level", levelNumber.ToString());
        AnalyticsEvent.LevelFail("Level " + levelNumber.ToString());
    }

    /// <summary>
    /// GameAnalytics gets a design event here, named like "Level 5 Skipped", while Unity Analytics
    /// gets its level-skip event.
    /// </summary>
    public void levelSkipEvent(int levelNumber)   // this is used to track only, cannot be used as progress event
    {
        GameAnalytics.NewDesignEvent("Level " + levelNumber.ToString()  + " Skipped");
        AnalyticsEvent.LevelSkip("Level " + levelNumber.ToString());
    }
}
