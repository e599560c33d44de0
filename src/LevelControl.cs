/*
 * Per-level controller that other scripts reach through the static Instance for ball and
 * face-glass settings. Awake registers it and, when face glasses are on, takes this level's face
 * type from a value cycled in PlayerPrefs and replaces each WineGlass-tagged object with a boss
 * glass. Start places walls beyond both screen edges and, for special game-over levels, collects
 * the objects to watch. Update ends the level once all balls are dropped, after a four-second wait
 * or after every tracked object stays settled for one second.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelControl : MonoBehaviour {

    public static LevelControl Instance;

    public List<GameObject> ObjectsToTrack = new List<GameObject>();

    public float ballSize;
    public Color BallColor;

    public bool ballDoNotGrabStar;
    public int numberOfBall;
    public int ballDropped;
    public int ballRequired;
    public int levelNumber;

    public bool checkForSpecialGameOver;

    public float staticTimer;

    public bool SpecialLevelOver;

    public GameObject Wall;
    public bool spawnOnRotableObject;
    public GameObject RotableObject;

    public float waitingTimer;

    public bool FaceGlassActivated;
    public int FaceType;
    public GameObject FaceGlass;
    public Canvas FaceCanvas;
    public Canvas NewFaceCanvas;

	void Awake () {

        // Set in Awake so scripts that read LevelControl.Instance later, such as
        // FaceControl.OnEnable, see this level's values.
        Instance = this;
        ballDropped = 0;

        if (ThemeManager.Instance)
            ThemeManager.Instance.reshuffleBallSprite();

        if (FaceGlassActivated == true)
        {
            // The stored type cycles 0, 1, 2, 0. For example, a stored 2 gives FaceType 2 and
            // saves 0 for the next level. GetInt returns 0 when the key is missing.
            int bossGlassType = PlayerPrefs.GetInt("BossGlassType");
            FaceType = bossGlassType;

            if ((bossGlassType + 1) > 2)
            {
                bossGlassType = 0;
            }
            else
            {
                bossGlassType += 1;
            }
            PlayerPrefs.SetInt("BossGlassType", bossGlassType);  
        }

        if (FaceGlassActivated == true)
        {
            NewFaceCanvas = Instantiate(FaceCanvas);
            // Each WineGlass-tagged object is swapped for a FaceGlass copy at the same position,
            // flagged as a boss glass. Destroy removes the original at the end of the frame.
            GameObject[] AllGlass = GameObject.FindGameObjectsWithTag("WineGlass");
            foreach (GameObject v in AllGlass)
            {
                GameObject newGlass = Instantiate(FaceGlass);
                newGlass.transform.position = v.transform.position;
                newGlass.GetComponent<WineGlassControl>().BossGlass = true;
                newGlass.SetActive(true);
                Destroy(v);
            }
        }
    }

    void Start()
    {

        GameObject newWall = Instantiate(Wall);
        // The world x of the top-right screen corner marks the right edge, and the wall sits 0.735
        // units beyond it. The negated x places the left wall, which assumes a camera centred on x
        // = 0.
        newWall.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)).x + 0.735f,0,0);
        newWall.SetActive(true);
        newWall = Instantiate(Wall);
        newWall.transform.position = new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)).x - 0.735f, 0, 0);
        newWall.SetActive(true);

        if (checkForSpecialGameOver)
        {
            // FindGameObjectWithTag returns a single Ball, so only one ball is tracked. If none
            // exists, the null entry counts as settled in Update.
            ObjectsToTrack.Add(GameObject.FindGameObjectWithTag("Ball"));
            GameObject[] moveObjects = GameObject.FindGameObjectsWithTag("MoveObject");
            foreach (GameObject moveObject in moveObjects)
                ObjectsToTrack.Add(moveObject);
        }
    }

	void Update () {

        // Once all balls are dropped, waitingTimer never resets, so after four seconds
        // CheckGameOver is called every frame.
        if (numberOfBall == ballDropped && GameManager.Instance.LevelOver == false)
        {
            waitingTimer += Time.deltaTime;

            if (waitingTimer >= 4)
            {
                SpecialLevelOver = true;
                GameManager.Instance.CheckGameOver();
            }
        }

        if (checkForSpecialGameOver == true && numberOfBall == ballDropped && GameManager.Instance.LevelOver == false)
        {
            int settledCount = 0;

            foreach (GameObject trackedObject in ObjectsToTrack)
            {
                if (trackedObject != null)
                {
                    // A tracked object counts as settled when grounded or moving slower than 0.25; a
                    // missing or destroyed one counts as settled too.
                    if (trackedObject.CompareTag("Ball"))
                        if (trackedObject.GetComponent<BallControl>().Grounded == true || trackedObject.GetComponent<BallControl>().rb.velocity.magnitude < 0.25f)
                        {
                            settledCount++;
                        }
                    if (trackedObject.CompareTag("MoveObject"))
                        if (trackedObject.GetComponent<MoveableObjectControl>().Grounded == true || trackedObject.GetComponent<MoveableObjectControl>().rb.velocity.magnitude < 0.25f)
                        {
                            settledCount++;
                        }
                    if (trackedObject.CompareTag("Platform"))
                        if (trackedObject.GetComponent<MoveableObjectControl>().Grounded == true || trackedObject.GetComponent<MoveableObjectControl>().rb.velocity.magnitude < 0.25f)
                        {
                            settledCount++;
                        }

                }
                else
                    settledCount++;
            }

            // The level ends only when everything stays settled for a full second. Any movement
            // resets the timer and clears SpecialLevelOver.
            if (settledCount == ObjectsToTrack.Count)
            {
                staticTimer += Time.deltaTime;
                if (staticTimer >= 1)
                {
                    SpecialLevelOver = true;
                    GameManager.Instance.CheckGameOver();
                }
            }
            else
            {
                SpecialLevelOver = false;
                staticTimer = 0;
            }
        }
    }
}
