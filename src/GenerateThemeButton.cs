using UnityEngine;

/// <summary>
/// Parent of the theme buttons.
/// </summary>
public class GenerateThemeButton : MonoBehaviour {

    public void UpdateThemeButtons()
    {
        foreach (Transform t in transform)
        {
            t.GetComponent<ThemeButtonControl>().UpdateThemeButton();
        }
    }
}
