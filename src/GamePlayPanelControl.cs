using UnityEngine;

/// <summary>
/// The in-level panel. Its skip button spends a saved skip, or earns one through a rewarded video.
/// </summary>
public class GamePlayPanelControl : MonoBehaviour
{
    public static GamePlayPanelControl Instance;

    void OnEnable()
    {
        Instance = this;
    }

    public void OnSkipButtonPressed()
    {
        if (GameManager.Instance.LevelOver)
            return;
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }
        if (PlayerPrefs.GetInt("Skip") > 0)
        {
            PlayerPrefs.SetInt("Skip", PlayerPrefs.GetInt("Skip") - 1);
            SkipTheLevel();
        }
        else if (Singleton<AdController>.Instance.RewardedVideoAvailable)
        {
            Singleton<AdController>.Instance.RewardType = "SkipLevel";
            Singleton<AdController>.Instance.ShowRewardedVideo();
        }
        else
        {
            GameCanvasControl.Instance.Show_iOS_Native_Dialouge("No Internet", "We're having trouble connecting to the internet. Please try again later.", "Ok", false);
        }
    }

    /// <summary>
    /// Ends the level with no stars; the level-complete panel then shows its skip panel.
    /// </summary>
    public void SkipTheLevel()
    {
        if (GameManager.Instance.LevelOver)
            return;
        GameManager.Instance.LevelOver = true;
        GameManager.Instance.permitDrop = false;
        GameCanvasControl.Instance.currentStarCount = 0;
        GameCanvasControl.Instance.ShowLevelCompletePanel();
    }
}
