/*
 * A loading panel that spins its circle while shown and hides itself after 8 seconds, or sooner
 * once the device has had no network for 3 seconds in a row.
 */
using UnityEngine;

public class IAPLoadingPanelControl : MonoBehaviour {

    public static IAPLoadingPanelControl Instance;

    public GameObject LoadingCircle;

    public float InternetReachabilityTimer;
    public float EnableTimer;

    private void OnEnable()
    {
        // The most recently enabled panel becomes the static Instance.
        Instance = this;
        InternetReachabilityTimer = 0f;
        EnableTimer = 0f;
    }

    private void OnDisable()
    {
        InternetReachabilityTimer = 0f;
    }

    // Update is called once per frame
    void Update () {

        LoadingCircle.transform.Rotate(0f, 0f, -100 * Time.deltaTime);

        // EnableTimer is reset only in OnEnable, so each showing gets the full 8 seconds.
        EnableTimer += Time.deltaTime;
        //After 8 secs always disable itself
        if (EnableTimer >= 8f)
        {
            gameObject.SetActive(false);
        }

        //Reachability Check Part
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetReachabilityTimer += Time.deltaTime;
            if (InternetReachabilityTimer >= 3f)
            {
                gameObject.SetActive(false);
            }            
        }
        else
        {
            // Any reachable frame restarts the 3-second count.
            InternetReachabilityTimer = 0f;
        }
    }
}
