using UnityEngine;
using UnityEngine.SceneManagement;
using TheNextFlow.UnityPlugins;

/// <summary>
/// Persistent UI root: shows the panel that fits the loaded scene, starts and reloads levels and
/// tells the level whether a touch is held on the play area.
/// </summary>
public class GameCanvasControl : MonoBehaviour
{
    public static GameCanvasControl Instance;

    public GameObject HomePanel, GamePlayPanel, LevelCompletePanel, LevelPanel;

    public bool TouchDetected;
    public bool FromPlayButton;
    public bool startScene;
    public int currentStarCount;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Update()
    {
        // The play area: a press that begins while the gameplay panel shows and the level is not
        // over, below the top band of the screen where the skip button and level header sit.
        if (Input.GetMouseButtonDown(0))
        {
            TouchDetected = GamePlayPanel.activeInHierarchy && !GameManager.Instance.LevelOver && Input.mousePosition.y < 0.85f * Screen.height;
        }
        if (!Input.GetMouseButton(0))
        {
            TouchDetected = false;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (Instance != this)
            return;
        startScene = scene.buildIndex == 0;
        if (startScene)
            ShowHomePanel();
        else
        {
            ShowGamePlayPanel();
            if (SDKManager.Instance)
                SDKManager.Instance.levelStartEvent(scene.buildIndex);
        }
    }

    public void Show_iOS_Native_Dialouge(string title, string message, string button, bool hasTwoButtons)
    {
        if (hasTwoButtons)
            MobileNativePopups.OpenAlertDialog(title, message, button, "Cancel", () => { }, () => { });
        else
            MobileNativePopups.OpenAlertDialog(title, message, button, () => { });
    }

    public void OnPlayButtonClicked()
    {
        int level = PlayerPrefs.GetInt("CurrentLevel");
        if (level == 0)
        {
            level = 1;
            PlayerPrefs.SetInt("CurrentLevel", level);
        }
        SceneManager.LoadScene(level);
    }

    public void OpenLevelPanel()
    {
        LevelPanel.SetActive(true);
    }

    /// <summary>
    /// Loads the level saved in CurrentLevel again; a failed level also counts as a retry.
    /// </summary>
    public void ReloadLevel(bool levelFailed)
    {
        int level = PlayerPrefs.GetInt("CurrentLevel");
        if (levelFailed)
        {
            if (SDKManager.Instance)
                SDKManager.Instance.levelFailedEvent(level);
            GameManager.Instance.currentLevelRetryNumber++;
        }
        SceneManager.LoadScene(level);
    }

    public void ShowHomePanel()
    {
        ShowPanel(HomePanel);
    }

    public void ShowGamePlayPanel()
    {
        ShowPanel(GamePlayPanel);
    }

    /// <summary>
    /// The panel reads currentStarCount when it is enabled, so the count is set before this.
    /// </summary>
    public void ShowLevelCompletePanel()
    {
        ShowPanel(LevelCompletePanel);
    }

    void ShowPanel(GameObject panel)
    {
        LevelPanel.SetActive(false);
        HomePanel.SetActive(panel == HomePanel);
        GamePlayPanel.SetActive(panel == GamePlayPanel);
        GameManager.Instance.levelCompletePanelNotActive = panel != LevelCompletePanel;
        LevelCompletePanel.SetActive(panel == LevelCompletePanel);
    }
}
