/*
 * Shows collected stars out of a maximum of three per level, such as 7/30 for ten levels, and
 * refreshes the text on start and every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyPanelControl : MonoBehaviour
{
    public Text levelPassedText;

    void Start()
    {
        int collectedStars = Level_json_manager.Instance.numberOfStars;
        levelPassedText.text = collectedStars.ToString() + "/" + GameManager.Instance.TotalLevel * 3;
    }

    void Update()
    {
        int collectedStars = Level_json_manager.Instance.numberOfStars;
        levelPassedText.text = collectedStars.ToString() + "/" + GameManager.Instance.TotalLevel * 3;
    }
}
