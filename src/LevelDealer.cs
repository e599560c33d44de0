/*
 * After loadSceneTimeAfter seconds from Start, loads the scene at the next build index after the
 * active one; LoadNextLevelByName loads any scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelDealer : MonoBehaviour
{

    public float loadSceneTimeAfter;

    // Use this for initialization
    void Start()
    {

        Invoke("LoadNexLevel", loadSceneTimeAfter);

    }

    public void LoadNextLevelByName(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    public void LoadNexLevel()
    {

        // Needs a scene at buildIndex + 1 in the build settings, e.g. scene 3 loads scene 4.
        SceneManager.LoadScene((SceneManager.GetActiveScene().buildIndex + 1));
    }



}
