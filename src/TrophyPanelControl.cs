using UnityEngine;
using UnityEngine.UI;

public class TrophyPanelControl : MonoBehaviour
{
    public Text levelPassedText;

    void Start()
    {
        int passedLevel = Level_json_manager.Instance.numberOfStars;
        // Three stars per level: with 20 levels this shows e.g. 12/60.
        levelPassedText.text = passedLevel.ToString() + "/" + GameManager.Instance.TotalLevel * 3;
    }

    void Update()
    {
        int passedLevel = Level_json_manager.Instance.numberOfStars;
        // Rebuilt every frame so the count stays current while the panel is open.
        levelPassedText.text = passedLevel.ToString() + "/" + GameManager.Instance.TotalLevel * 3;
    }
}
