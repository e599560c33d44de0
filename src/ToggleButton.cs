/*
 * Binds a button to an on/off setting stored in PlayerPrefs under prefName, where 0 means on, 1
 * means off and a missing key counts as on. Enabling reads the setting, writes it back and shows
 * the matching sprite before attaching the click handler. Each click flips the state, saves it,
 * swaps the sprite and notifies the GDPR consent manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Sprite imgToggleOn;
    public Sprite imgToggleOff;
    public Button btnToggle;
    public string prefName;

    public bool isToggleOn = true;

    private void OnEnable()
    {
        isToggleOn = PlayerPrefs.GetInt(prefName, 0) == 0 ? true : false;
        InitChangeToggleState();
        if (btnToggle != null)
        {
            btnToggle.onClick.AddListener(() =>
            {
                isToggleOn = !isToggleOn;
                ChangeToggleState();
            });
        }
    }

    private void OnDisable()
    {
        if (btnToggle != null)
        {
            // Removes every listener on the button, not just the one added in OnEnable.
            btnToggle.onClick.RemoveAllListeners();
        }
    }

    void ChangeToggleState()
    {
        if (isToggleOn)
        {
            PlayerPrefs.SetInt(prefName, 0);
            btnToggle.GetComponent<Image>().sprite = imgToggleOn;
        }
        else
        {
            PlayerPrefs.SetInt(prefName, 1);
            btnToggle.GetComponent<Image>().sprite = imgToggleOff;
        }
        GDPRConsentManager.Instance.OnGDPRStatusChange(false);
    }
    void InitChangeToggleState()
    {
        if (isToggleOn)
        {
            PlayerPrefs.SetInt(prefName, 0);
            btnToggle.GetComponent<Image>().sprite = imgToggleOn;
        }
        else
        {
            PlayerPrefs.SetInt(prefName, 1);
            btnToggle.GetComponent<Image>().sprite = imgToggleOff;
        }
    }
}
