/*
 * Keeps one persistent instance: the first object becomes Instance and survives scene loads, and
 * any later copy destroys its own GameObject.
 */
using UnityEngine;

public class ControllerScript : MonoBehaviour
{
    public static ControllerScript Instance;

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
}
