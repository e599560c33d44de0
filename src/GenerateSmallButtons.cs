using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the small level panel with one button per level of the chosen set. The button template
/// holds the level number Text (child 0), the screenshot Image (child 1), a star panel whose first
/// children show the stars taken (child 2) and the lock (child 3).
/// </summary>
public class GenerateSmallButtons : MonoBehaviour {

    public Button SmallButton;
    public Sprite[] LevelSSSmall;
    public int lowerLevel, HigherLevel;

    public void GenerateButtons()
    {
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        for (int level = lowerLevel; level <= HigherLevel; level++)
        {
            Button button = Instantiate(SmallButton);
            button.name = "Level" + level;
            button.transform.SetParent(transform);
            button.transform.localScale = Vector3.one;
            button.transform.GetChild(0).GetComponent<Text>().text = level.ToString();
            if (level - lowerLevel < LevelSSSmall.Length)
            {
                button.transform.GetChild(1).GetComponent<Image>().sprite = LevelSSSmall[level - lowerLevel];
            }
            int stars = Level_json_manager.Instance.GetLevelStarTaken(level);
            Transform starPanel = button.transform.GetChild(2);
            for (int i = 0; i < starPanel.childCount; i++)
            {
                starPanel.GetChild(i).gameObject.SetActive(i < stars);
            }
            bool open = Level_json_manager.Instance.GetLevelProgressStatus(level) == 1;
            button.transform.GetChild(3).gameObject.SetActive(!open);
            // A locked level's button cannot be pressed.
            button.interactable = open;
            int levelToPlay = level;
            button.onClick.AddListener(() => PlayLevel(levelToPlay));
            button.gameObject.SetActive(true);
        }
    }

    void PlayLevel(int level)
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayButtonSFX();
        }
        PlayerPrefs.SetInt("CurrentLevel", level);
        GameCanvasControl.Instance.OnPlayButtonClicked();
    }
}
