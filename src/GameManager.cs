using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton for the state of the level in play: ball spawning, drops, the end of the
/// level and the ad timer.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	public GameObject BallPrefab;
	// Level n is build index n; Level_json_manager reads level 300 and opens 301.
	public int TotalLevel = 310;
	public bool LevelOver;
	public bool permitDrop;
	public bool levelCompletePanelNotActive = true;
	public int currentLevelRetryNumber;
	public bool skipHandShown;
	public float AdTimer;
	int playedLevel;

	void Awake()
	{
		if (GameManager.Instance == null)
		{
			GameManager.Instance = this;
		}
		else if (GameManager.Instance != this)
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
		AdTimer += Time.deltaTime;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (Instance != this)
			return;
		LevelOver = false;
		if (scene.buildIndex == 0)
			return;
		// Retries count failures of the same level; another level starts them again.
		if (scene.buildIndex != playedLevel)
		{
			playedLevel = scene.buildIndex;
			currentLevelRetryNumber = 0;
		}
		if (currentLevelRetryNumber == 0)
			skipHandShown = false;
		// The level's objects are awake (LevelControl.Instance is set), so the first ball exists
		// before LevelControl.Start looks it up.
		GenerateBall();
	}

	public void GenerateBall()
	{
		LevelControl level = LevelControl.Instance;
		// The level's spawn point is its LevelControl object, or its rotable object when the ball
		// starts on it.
		Transform spawnPoint = level.spawnOnRotableObject ? level.RotableObject.transform : level.transform;
		GameObject newBall = Instantiate(BallPrefab);
		newBall.transform.position = new Vector3(spawnPoint.position.x, spawnPoint.position.y, 0f);
		newBall.GetComponent<SpriteRenderer>().color = level.BallColor;
		newBall.SetActive(true);
	}

	public void CheckGameOver()
	{
		if (LevelOver)
			return;
		LevelOver = true;
		permitDrop = false;
		int stars = 0;
		foreach (GameObject star in GameObject.FindGameObjectsWithTag("Star"))
		{
			if (star.GetComponent<StarControl>().taken)
				stars++;
		}
		GameCanvasControl.Instance.currentStarCount = stars;
		if (stars > 0)
		{
			GameCanvasControl.Instance.ShowLevelCompletePanel();
		}
		else
		{
			GameCanvasControl.Instance.ReloadLevel(true);
		}
	}

	public void checkNextLevel()
	{
		foreach (GameObject star in GameObject.FindGameObjectsWithTag("Star"))
		{
			if (!star.GetComponent<StarControl>().taken)
				return;
		}
		CheckGameOver();
	}

	public void OnNextButtonPressed()
	{
		if (AdTimer >= Singleton<AdController>.Instance.IntrestitialDelay)
		{
			LevelCompletePanelControl.Instance.ShowInterestitialOnDelay();
		}
		// CurrentLevel already holds the next level, saved when the panel opened.
		SceneManager.LoadScene(PlayerPrefs.GetInt("CurrentLevel"));
	}
}
